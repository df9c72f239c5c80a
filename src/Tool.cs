/*
 * Static helpers shared by game scripts: a distance comparison, one-key RPC broadcasting, database
 * connection creation, UI rectangle overlap testing and canvas sort order swapping, none of which
 * keeps state.
 */
using MySql.Data.MySqlClient;
using UnityEngine;
using Photon.Pun;
using ExitGames.Client.Photon;


public class Tool
{
    // 得到與起始點較近的物件
    public static GameObject ClosestObject(GameObject selfObject, GameObject objectA, GameObject objectB)
    {
        // A tie goes to objectB.
        if ((objectA.transform.position - selfObject.transform.position).magnitude < (objectB.transform.position - selfObject.transform.position).magnitude)
        {
            return objectA;
        }
        else
        {
            return objectB;
        }
    }

    public static void RpcUploadInfo(PhotonView targetPhotonView, string targetRpcMethod, string targetKey, object value)
    {
        // The single key and value travel in a Photon Hashtable to RpcTarget.All, which also runs
        // the method on the sending client, and receivers check which keys are present.
        Hashtable tempHash = new Hashtable();
        tempHash[targetKey] = value;
        targetPhotonView.RPC(targetRpcMethod, RpcTarget.All, tempHash);
    }

    public static MySqlConnection CreateMysqlConnection()
    {
        // Each call returns a new connection that is not yet open, and the caller opens and
        // disposes it.
        return new MySqlConnection("server=127.0.0.1;port=3306;database=user;user=root;password=password;allowuservariables=true");
    }

    // 判断两个RectTransform物件是否重叠
    public static bool IsRectTransformOverlap(GameObject objectA, GameObject objectB)
    {
        // 获取第一个控件的四个角的世界坐标
        RectTransform rt1 = objectA.GetComponent<RectTransform>();
        Vector3[] corners1 = new Vector3[4];
        rt1.GetWorldCorners(corners1);

        // 获取第一个控件的屏幕矩形区域
        Vector2 bl1 = RectTransformUtility.WorldToScreenPoint(null, corners1[0]);
        Vector2 tr1 = RectTransformUtility.WorldToScreenPoint(null, corners1[2]);
        Rect screenRect1 = new Rect(bl1, tr1 - bl1);

        // 获取第二个控件的四个角的世界坐标
        RectTransform rt2 = objectB.GetComponent<RectTransform>();
        Vector3[] corners2 = new Vector3[4];
        rt2.GetWorldCorners(corners2);

        // 获取第二个控件的屏幕矩形区域
        Vector2 bl2 = RectTransformUtility.WorldToScreenPoint(null, corners2[0]);
        Vector2 tr2 = RectTransformUtility.WorldToScreenPoint(null, corners2[2]);
        Rect screenRect2 = new Rect(bl2, tr2 - bl2);

        // 判断两个控件的屏幕矩形区域是否重叠
        return screenRect1.Overlaps(screenRect2);
    }

    public static void CanvasSortOrderExchange(GameObject objectA, GameObject objectB)
    {
        // Both objects need a Canvas component.
        int temp = objectA.GetComponent<Canvas>().sortingOrder;
        objectA.GetComponent<Canvas>().sortingOrder = objectB.GetComponent<Canvas>().sortingOrder;
        objectB.GetComponent<Canvas>().sortingOrder = temp;
    }
}
