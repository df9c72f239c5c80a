/*
 * Runs the lobby screen: it sends players back to the start scene when not connected to Photon,
 * shows the local account's summed recent score from MySQL, and keeps a cached room list in step
 * with Photon's room list updates. OnRoomListUpdate merges each update into roomList and then
 * calls UpdateLobbyInfo, which rebuilds the room buttons from that cache. Each button joins its
 * room by name, and a successful join loads the room scene.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LobbySceneManager : MonoBehaviourPunCallbacks
{
    public TMP_InputField inputRoomName;
    public GameObject roomListTop;
    public GameObject roomButton;
    public float roomButtonDistance;
    public List<RoomInfo> roomList = new List<RoomInfo>();
    public TextMeshProUGUI score;
    private void Start()
    {
        // Without a Photon connection the lobby cannot list or join rooms, so the scene is swapped
        // and the rest of Start is skipped.
        if (!PhotonNetwork.IsConnected)
        {
            PhotonNetwork.LoadLevel("StartScene");
            return;
        }

		// 資料庫

		try {
			using var conn = Tool.CreateMysqlConnection();
			// 開啟 MySQL 連線
			conn.Open();
			// 查詢資料
			var cmd = new MySql.Data.MySqlClient.MySqlCommand("select sum(recentScore1+recentScore2+recentScore3+recentScore4+recentScore5) as recentScore from user where account=@account", conn);
			// The query adds the five recent score columns for the row whose account equals the
			// local player's nickname.
			cmd.Parameters.AddWithValue("account", PhotonNetwork.LocalPlayer.NickName);
			var reader = cmd.ExecuteReader();
			reader.Read();
			score.text = reader["recentScore"].ToString();
			// 關閉 MySQL 連線
			conn.Close();
        }
		catch (MySql.Data.MySqlClient.MySqlException) {
		}
	}

    public void OnClickCreateRoom() 
    {
        PhotonNetwork.CreateRoom(inputRoomName.text);
    }

    public void OnClickJoinRoom(string roomName) 
    {
        PhotonNetwork.JoinRoom(roomName);
    }

    public void OnClickRefresh() 
    {
        UpdateLobbyInfo();
    }

    public void UpdateLobbyInfo() 
    {
        // Every object tagged "room" is destroyed first, so repeated refreshes do not stack
        // duplicate buttons.
        GameObject[] roomOldObjectList = GameObject.FindGameObjectsWithTag("room");
        foreach (GameObject roomOldObject in roomOldObjectList)
        {
            Destroy(roomOldObject);
        }

        for (int i = 0; i < roomList.Count; i++)
        {
            if (roomList[i].PlayerCount > 0)
            {
                GameObject roomObject = Instantiate(roomButton, roomListTop.transform);
                // The offset uses the list index, e.g. index 2 with a distance of 60 places the
                // button 120 units below the prefab position.
                roomObject.transform.localPosition += new Vector3(0, -i * roomButtonDistance, 0);
                roomObject.name = roomList[i].Name;
                roomObject.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = roomObject.name;
                // roomObject is declared inside the loop, so each lambda captures its own button
                // and joins that button's room name.
                roomObject.GetComponent<Button>().onClick.AddListener(
                   () =>
                   {
                       OnClickJoinRoom(roomObject.name);
                   }
                   );
            }
        }
    }

    public override void OnConnectedToMaster()
    {
        
    }

    public override void OnJoinedLobby()
    {

    }

    public override void OnJoinedRoom()
    {
        PhotonNetwork.LoadLevel("RoomScene");
    }

    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        foreach (RoomInfo room in roomList)
        {
            // An update from Photon can name a room that is already cached; removing by name first
            // keeps one entry per room, and rooms flagged RemovedFromList are dropped without
            // being re-added.
            this.roomList.RemoveAll(cachedRoom => cachedRoom.Name == room.Name);
            if (!room.RemovedFromList)
                this.roomList.Add(room);
        }
        UpdateLobbyInfo();
    }
}
