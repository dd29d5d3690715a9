/*
 * Plain data holder for one property element, with its attributes kept as strings.
 */
using UnityEngine;

public class Property
{
    public string id;
    public string coffenum;
    public string dianum;
}
