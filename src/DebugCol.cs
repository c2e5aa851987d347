using UnityEngine;

/// <summary>
/// Logs the name of every object this one stays in contact with, each physics step.
/// </summary>
public class DebugCol : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    void OnCollisionStay2D(Collision2D col)
    {
        Debug.Log (col.gameObject.name);
    }
}
