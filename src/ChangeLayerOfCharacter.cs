/*
 * Moves a character object under another node of this object's hierarchy when it receives an
 * AdvCommandSendMessageByName naming both nodes, and caches the direct children once at startup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utage;

public class ChangeLayerOfCharacter : MonoBehaviour
{
    
    AdvEngine engine;

    string characterName;

    string preParentNode;

    string parentNode;

    Transform characterTra;

    Transform parentTra;

    List<GameObject> layerCache = new List<GameObject>();

    void Start ()
    {
        StartCoroutine("FindChild");
    }

    /// <summary>
    /// Waits until the end of the first frame so children created during startup are included, and
    /// returns at once if the cache already has entries.
    /// </summary>
    IEnumerator FindChild()//储存子节点
    {
        if (layerCache.Count != 0 )
            yield break;

        yield return new WaitForEndOfFrame();

        foreach (Transform i  in gameObject.transform )
        {
            layerCache.Add(i.gameObject);
        }
    }

    void NeedChangeObject(AdvCommandSendMessageByName command)
    {

        // Arguments 3 to 5 fall back to the literal defaults shown when the cell has no value.
        // Both paths resolve relative to this transform, e.g. preParent "A" and character "B" look
        // up "A/B".
        characterName = command.ParseCellOptional(AdvColumnName.Arg3,"character");

        preParentNode = command.ParseCellOptional(AdvColumnName.Arg4,"preParent");

        parentNode = command.ParseCellOptional(AdvColumnName.Arg5,"parent");


        var str = preParentNode + "/" + characterName;

        characterTra = transform.Find(str);

        parentTra = transform.Find(parentNode);

        ChangeNode(characterTra, parentTra);

    }

    void ChangeNode(Transform character,Transform parentNode)
    {

        // If the character lookup found nothing this throws; if only the parent was not found, the
        // character becomes a root object.
        character.transform.parent = parentNode;

    }
}
