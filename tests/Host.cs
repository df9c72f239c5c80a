using System;
using System.Linq;
using MySql.Data.MySqlClient;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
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

    // Logs a new account in from StartScene, up to the lobby's first frame.
    protected static LobbySceneManager EnterLobby(int recentScore = 0)
    {
        string account = NewAccount("pw", recentScore);
        Load("StartScene");
        var start = Layout.Find<StartSceneManager>("StartSceneManager");
        start.playerAccountInputField.text = account;
        start.playerPasswordInputField.text = "pw";
        Layout.Click("Login");
        Assert.True(Layout.StepUntil(() => EngineLoop.sceneName == "LobbyScene"));
        EngineLoop.Step();
        return Layout.Find<LobbySceneManager>("LobbySceneManager");
    }

    // Joins the test room from StartScene by the given button, up to the game's first frame.
    protected static PlayerController EnterGame(string joinButton = "JoinTestAsMothership")
    {
        Load("StartScene");
        Layout.Click(joinButton);
        Assert.True(Layout.StepUntil(() => EngineLoop.sceneName == "RoomScene"));
        EngineLoop.Step();
        return PlayerController.playerPair[PhotonNetwork.LocalPlayer];
    }


    // Clicks the technology as many times, then lets what it unlocked start.
    protected static void Develop(string technology, int clicks)
    {
        for (int i = 0; i < clicks; i++)
            Layout.Find<TechnologyTemplate>(technology).OnPointerUp(new UnityEngine.EventSystems.PointerEventData());
        EngineLoop.Step();
    }

    // What the engine does: a collider entering a trigger, a click.
    protected static void Discover(CharacterController character, Component other)
    {
        character.GetComponentInChildren<CharacterWarningRangeController>().SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
    }

    protected static void Select(PlanetController planet)
    {
        planet.planetUICanvas.GetComponentInChildren<Button>().onClick.Invoke();
    }

    protected static PlanetController[] NeutralPlanets()
    {
        return EngineLoop.Live<SolidPlanetController>().Where(p => p.rawPlayer == null).ToArray();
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
