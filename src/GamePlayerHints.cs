using UnityEngine;

/// <summary>
/// Holds no state; both its Unity hooks are empty.
/// </summary>
public class GamePlayerHints : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
