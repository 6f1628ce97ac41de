/*
 * Data component pairing an effect object with an integer score multiplier that defaults to 0.
 */
using UnityEngine;

public class BonusTag : MonoBehaviour
{
    public GameObject  AssociatedFX    = null;
    public int          ScoreMultipler  = 0;
}
