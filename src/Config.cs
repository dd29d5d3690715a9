using UnityEngine;
/// <summary>
/// This component does nothing. Start and Update are empty.
/// </summary>
public class Config : MonoBehaviour {
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
