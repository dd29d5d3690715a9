/*
 * Empty component; its Start does nothing.
 */
using UnityEngine;

public class ContentCtr : MonoBehaviour
{

    void Start()
    {

    }

}
