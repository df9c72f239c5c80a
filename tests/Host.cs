using System;
using MySql.Data.MySqlClient;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh from the example's layouts, as the start command does.
public abstract class Host
{
    protected Host()
    {
        Layout.Reset();
        Layout.Register();
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineLoop.Step();
    }

    protected static string NewAccount(string password, int recentScore = 0)
    {
        string account = "test" + Guid.NewGuid().ToString("N").Substring(0, 12);
        using (MySqlConnection conn = Tool.CreateMysqlConnection())
        {
            conn.Open();
            var cmd = new MySqlCommand("insert into user set account=@account, password=@password, recentScore1=@score, recentScore2=@score, recentScore3=0, recentScore4=0, recentScore5=0", conn);
            cmd.Parameters.AddWithValue("account", account);
            cmd.Parameters.AddWithValue("password", password);
            cmd.Parameters.AddWithValue("score", recentScore);
            cmd.ExecuteNonQuery();
        }
        return account;
    }
}
