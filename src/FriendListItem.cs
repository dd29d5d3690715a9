/*
 * Declares callback delegate types: one takes diaNum and cofNum, one takes only diaNum, and one
 * takes no arguments.
 */
using UnityEngine;
using UnityEngine.UI;

public delegate void CofAndDiaDelegate(int diaNum, int cofNum);
public delegate void DiaNumDelegate(int diaNum);
public delegate void DeleteItem();
