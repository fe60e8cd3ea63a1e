using UnityEngine;

/// <summary>
/// 检测弹开脚本
/// </summary>
public class CheckResile : MonoBehaviour
{
	const int terrain_layer = 9;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == terrain_layer)
        {
            // Sent on both enter and stay, so Resile repeats every physics step while touching
            // terrain; a receiver above this object is expected.
            SendMessageUpwards("Resile");
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == terrain_layer)
        {
            SendMessageUpwards("Resile");
        }
    }
}
