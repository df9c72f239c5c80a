/*
 * Holds a distance label, and Destroy lets callers remove the whole warning object.
 */
using UnityEngine;
using TMPro;

public class WarningUIController : MonoBehaviour
{
    public TextMeshProUGUI distanceText;
    private void Start()
    {

    }

    private void Update()
    {

    }
    public void Destroy()
    {
        Destroy(gameObject);
    }
}
