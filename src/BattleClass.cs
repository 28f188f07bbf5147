/*
 * Lists the four battle classes: Warrior, Knight, Mage and Priest.
 */
using UnityEngine;

public enum BattleClass
{
    Warrior,
    Knight,
    Mage,
    Priest,
}
