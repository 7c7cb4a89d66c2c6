/*
 * Brings a stored save up to the newest format by walking an ordered chain of save formats.
 * UpdateSave finds the format whose VersionString matches, loads it, and then has each later entry
 * in versionList update from the one before it. Setup is called only on the entry the walk ends
 * at. The list order is the upgrade order, so formats must sit oldest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gravity.IxvoVia
{
    /// <summary>
    /// This class contains all game save formats of all versions.
    /// </summary>
    public class GameSaveManager
    {
        /// <summary>
        /// Save formats in upgrade order; the last entry counts as the newest, and a format's index
        /// sets which formats update after it.
        /// </summary>
        private List<IGameSave> versionList;

        public GameSaveManager()
        {
            versionList = new List<IGameSave>();
        }

        public bool UpdateSave(string versionString)
        {
            // Find returns the first match, so with duplicate version strings only the earliest
            // entry is used; an unknown version returns false before anything loads.
            IGameSave save = versionList.Find((x) => x.VersionString == versionString);
            if (save == null) { return false; }
            save.Load();

            // is newest
            if (save == versionList.Last()) { save.Setup(); return true; }

            IGameSave previousSave = save;
            IGameSave dest = null;

            // Each pass hands the previous format to the next one; with a list [A, B, C] and the
            // version of A, this runs B.Update(A), then C.Update(B), and then C.Setup().
            for (int di = versionList.IndexOf(save) + 1; di < versionList.Count; ++di)
            {
                dest = versionList[di];
                var result = dest.Update(previousSave);

                // A failed step stops the chain at once and returns false, so later formats never
                // update and Setup is not called.
                if (!result)
                {
                    Debug.LogErrorFormat("Update save failed. from {0} to {1}",
                        previousSave.VersionString, dest.VersionString);
                    return false;
                }

                Debug.LogFormat("Update save files. from {0} to {1}",
                        previousSave.VersionString, dest.VersionString);

                previousSave = dest;
            }

            // After the loop, dest is always the last list entry, because the loop only exits
            // early by returning.
            dest.Setup();

            return true;
        }
    }
}
