using UnityEngine;

/// <summary>
/// The "Load" scene's script: loads the scene that Agent.LoadingScene recorded.
/// </summary>
public class Loading : MonoBehaviour
{
    void Start()
    {
        Application.LoadLevel(Agent.scene_id);
    }
}
