/*
 * Declares TLevel_Border_CellView_Data, a class with no members.
 */
using UnityEngine;
using UnityEngine.UI;

public class TLevel_Border_CellView_Data
{
}
