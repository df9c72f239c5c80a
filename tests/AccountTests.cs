/*
 * Runs the login flow against the MySQL user table. It covers registration and its refusal of an
 * empty field, login with a wrong then a right password, the lobby's total of recent scores, and
 * the lobby's return to the start scene for a player who never logged in.
 */
using System;
using MySql.Data.MySqlClient;
using Photon.Pun;
using UnityEngine;
using Xunit;

public class AccountTests : Host
{
    [Fact]
    public void RegisterStoresTheAccountAndRefusesAnEmptyField()
    {
        Load("StartScene");
        var start = Layout.Find<StartSceneManager>("StartSceneManager");
        start.playerPasswordInputField.text = "secret";
        // The account field is still empty here, so this first click must be refused.
        Layout.Click("Register");
        Assert.Equal("Account or password cannot be empty!", start.actionTipsText.text);

        // A random suffix keeps the account new on every run, since the row stays in the table
        // afterwards.
        string account = "new" + Guid.NewGuid().ToString("N").Substring(0, 12);
        start.playerAccountInputField.text = account;
        Layout.Click("Register");
        Assert.Equal("sucess to create account:" + account, start.actionTipsText.text);
        using (MySqlConnection conn = Tool.CreateMysqlConnection())
        {
            conn.Open();
            var cmd = new MySqlCommand("select password from user where account=@account", conn);
            cmd.Parameters.AddWithValue("account", account);
            Assert.Equal("secret", cmd.ExecuteScalar());
        }
    }

    [Fact]
    public void LoginWithAWrongPasswordIsRefusedAndWithTheRightOneReachesTheLobby()
    {
        string account = NewAccount("right");
        Load("StartScene");
        var start = Layout.Find<StartSceneManager>("StartSceneManager");
        start.playerAccountInputField.text = account;
        start.playerPasswordInputField.text = "wrong";
        Layout.Click("Login");
        Assert.Equal("Account or password is incorrect!", start.actionTipsText.text);
        Assert.False(PhotonNetwork.IsConnected);

        start.playerPasswordInputField.text = "right";
        Layout.Click("Login");
        Assert.True(Layout.StepUntil(() => EngineLoop.sceneName == "LobbyScene"));
        Assert.Equal(account, PhotonNetwork.LocalPlayer.NickName);
    }

    [Fact]
    public void TheLobbyShowsTheSumOfTheRecentScores()
    {
        // NewAccount writes the score into recentScore1 and recentScore2 and zero into the other
        // three, so 7 gives 7 + 7 = 14.
        Assert.Equal("14", EnterLobby(7).score.text);
    }

    [Fact]
    public void TheLobbySendsAnUnconnectedPlayerBackToStartScene()
    {
        Load("LobbyScene");
        // Load's own Step only builds the scene. This Step runs the lobby's first Start and
        // Update, and the scene change it queues happens at the end of that same frame.
        EngineLoop.Step();
        Assert.Equal("StartScene", EngineLoop.sceneName);
    }
}
