/*
 * Pairs a list of category names with a jagged array of encyclopedia entries.
 */
using UnityEngine;

public class EncyclopediaCollection : MonoBehaviour
{
    public string[] categoryColl;
    public EncyclopediaData[][] encyclopediaDataColl;
}
