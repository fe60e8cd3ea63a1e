/*
 * Probe triggers steer an enemy around terrain. Terrain entering Point2 or Point3 starts a
 * sidestep left or right, and terrain leaving Point1 stops it.
 */
using UnityEngine;

/// <summary>
/// 检测点脚本
/// </summary>
public class CheckPoint : MonoBehaviour
{
    const int enemy_layer = 10;
    const int terrain_layer = 9;

    Enemy enemy;//敌人对象

    // Use this for initialization
    void Start()
    {
        // The probe must sit two levels below the Enemy in the hierarchy.
        enemy = transform.parent.parent.GetComponent<Enemy>();

        // Scene-wide setting: collisions between layer 10 and terrain layer 9 are turned off.
        Physics.IgnoreLayerCollision(enemy_layer, terrain_layer);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer != terrain_layer)
        {
            return;
        }
        switch (gameObject.name)
        {
            case "Point2":
                enemy.SidestepLeft();
                break;
            case "Point3":
                enemy.SidestepRight();
                break;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer != terrain_layer)
        {
            return;
        }
        switch (gameObject.name)
        {
            case "Point1":
                enemy.StopSidestep();
                break;
        }
    }
}
