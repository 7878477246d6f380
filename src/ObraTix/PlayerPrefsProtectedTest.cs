/*
 * Writes one int, one float and one string through PlayerPrefsProtected, calls Save after each
 * write, reads each key back and logs the result to the Unity console. A failed check logs an
 * error and clears the shared flag without stopping, so one run reports every type that fails.
 */
using UnityEngine;

namespace ObraTix
{
    class PlayerPrefsProtectedTest
    {
        internal bool Test()
        {
            bool allPassed = true;

            //-------------------------------------------------------

            PlayerPrefsProtected.SetInt("SetInt", 555);
            // Save runs between each write and its read, so each check reads the value as it
            // stands after a save.
            PlayerPrefsProtected.Save();

            if (PlayerPrefsProtected.GetInt("SetInt", 0) == 555)
                Debug.Log("SetInt - OK");
            else
            {
                Debug.LogError("SetInt - error");
                allPassed = false;
            }

            //-------------------------------------------------------

            PlayerPrefsProtected.SetFloat("SetFloat", 12.34f);
            PlayerPrefsProtected.Save();

            // Exact float equality: the check passes only if the value read back equals the
            // literal 12.34f.
            if (PlayerPrefsProtected.GetFloat("SetFloat", 0) == 12.34f)
                Debug.Log("SetFloat - OK");
            else
            {
                Debug.LogError("SetFloat - error");
                allPassed = false;
            }

            //-------------------------------------------------------

            PlayerPrefsProtected.SetString("SetString", "1234567890");
            PlayerPrefsProtected.Save();

            if (PlayerPrefsProtected.GetString("SetString") == "1234567890")
                Debug.Log("SetString - OK");
            else
            {
                Debug.LogError("SetString - error");
                allPassed = false;
            }
            //-------------------------------------------------------

            if (allPassed)
            {
                Debug.Log("PlayerPrefsProtectedTest - TEST OK");
                return true;
            }
            else
            {

                // Failure logs no summary line; the per-type error lines above are the only
                // report.
                return false;
            }
        }
    }
}
