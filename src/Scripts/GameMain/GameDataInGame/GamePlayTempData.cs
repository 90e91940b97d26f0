/*
 * Holds a per-play list of ints that Reset empties.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePlayTempData
{
    public List<int> magicSelectList = new List<int>();

    public void Reset()
    {
        magicSelectList.Clear();
    }
}
