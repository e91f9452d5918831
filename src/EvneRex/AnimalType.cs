/*
 * Declares one two-member enum in the EvneRex namespace, values 0 and 1.
 */
using UnityEngine;

namespace EvneRex
{
    public enum AnimalType
    {
        horizontal =0,
        rotate=1,
    }
}
