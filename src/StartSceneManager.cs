/*
 * Handles the start screen, with login and registration against a MySQL user table followed by the
 * network hand-off. A successful login, or either test button, sets the local nickname and
 * connects with the project settings. The connected-to-master callback then runs a coroutine that
 * joins the lobby and loads the lobby scene, or, for test entry, joins a shared "Test" room and
 * loads the room scene. Database errors become a message in the tips text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using MySql.Data.MySqlClient;

public class StartSceneManager : MonoBehaviourPunCallbacks
{
    public TMP_InputField playerAccountInputField;
    public TMP_InputField playerPasswordInputField;
    public TextMeshProUGUI actionTipsText;
    public bool testSwitch;
    public MySqlConnection mysql;

    public override void OnConnectedToMaster()
    {
        StartCoroutine(WaitToJoinLobbyScene());
    }
    public void OnClickLogin()
    {
        try
        {
            using MySqlConnection tempMysql = Tool.CreateMysqlConnection();
            tempMysql.Open();
            // Any row that matches both parameters counts as a successful login, and unlike
            // registration, login does not check for empty fields.
            MySqlCommand readCommand = new MySqlCommand("select*from user where account=@account and password=@password", tempMysql);
            readCommand.Parameters.AddWithValue("account", playerAccountInputField.text);
            readCommand.Parameters.AddWithValue("password", playerPasswordInputField.text);
            MySqlDataReader reader = readCommand.ExecuteReader();

            if (reader.Read())
            {
                PhotonNetwork.LocalPlayer.NickName = playerAccountInputField.text;
                PhotonNetwork.ConnectUsingSettings();
            }
            else
            {
                actionTipsText.text = "Account or password is incorrect!";
            }
            tempMysql.Close();
        }
        catch (MySqlException exception)
        {
            // Only MySqlException is caught, and the tips text then reports that the database
            // could not be reached.
            actionTipsText.text = "無法連結資料庫!";
        }
    }
    public void OnClickRegister()
    {
        if (playerAccountInputField.text == "" || playerPasswordInputField.text == "")
        {
            actionTipsText.text = "Account or password cannot be empty!";
            return;
        }
        try
        {
            using MySqlConnection tempMysql = Tool.CreateMysqlConnection();
            tempMysql.Open();
            // New accounts start with five recent score columns at zero, and an insert that the
            // database rejects shows the same error message.
            MySqlCommand writeCommand = new MySqlCommand("insert into user set account=@account, password=@password, recentScore1=0,recentScore2=0,recentScore3=0,recentScore4=0,recentScore5=0", tempMysql);
            writeCommand.Parameters.AddWithValue("account", playerAccountInputField.text);
            writeCommand.Parameters.AddWithValue("password", playerPasswordInputField.text);
            writeCommand.ExecuteNonQuery();
            actionTipsText.text = "sucess to create account:" + playerAccountInputField.text;
            tempMysql.Close();
        }
        catch (MySqlException exception)
        {
            actionTipsText.text = "無法連結資料庫!";
        }
    }
    public void OnClickJoinTestAsMothership()
    {
        testSwitch = true;
        // Integer Random.Range excludes the maximum, so the names run from Player:1000 to
        // Player:9999.
        PhotonNetwork.LocalPlayer.NickName = "Player:" + Random.Range(1000,10000).ToString();
        PhotonNetwork.ConnectUsingSettings();
    }
    public void OnClickJoinTestAsGatekeeper()
    {
        testSwitch = true;
        PhotonNetwork.LocalPlayer.NickName = "Gatekeeper";
        PhotonNetwork.ConnectUsingSettings();
    }

    IEnumerator WaitToJoinLobbyScene()
    {
        // The steps are spaced by fixed one-second waits, so each call relies on the previous one
        // finishing within that time.
        yield return new WaitForSeconds(1);
        PhotonNetwork.JoinLobby();

        if (testSwitch)
        {
            yield return new WaitForSeconds(1);
            PhotonNetwork.JoinOrCreateRoom("Test", new RoomOptions(), null);
            yield return new WaitForSeconds(1);
            PhotonNetwork.LoadLevel("RoomScene");
        }
        else
        {
            PhotonNetwork.LoadLevel("LobbyScene");
        }
    }
}
