/*
 * Unlocks the debug menu when a hidden sequence of button presses is entered. Presses are grouped
 * into runs of one button with a count, stored in currentCode and compared run by run with
 * correctCode. A mismatch wipes the attempt. A full match activates the menu object, records a
 * "DebugMenu" flag in player preferences and destroys this object.
 */
using System;
using UnityEngine;

public class SecretDebug : MonoBehaviour
{
    [SerializeField] private GameObject DebugMenu;
    private SecretButtonInput[] correctCode;
    private SecretButtonInput[] currentCode;
    private int currentIndex;

    private void Awake()
    {
        // Each entry is a button index and an exact count of consecutive presses, so the first
        // entry means button 0 pressed twice before any other button.
        correctCode = new SecretButtonInput[]
        {
            new SecretButtonInput(0, 2),
            new SecretButtonInput(1, 1),
            new SecretButtonInput(2, 3),
            new SecretButtonInput(3, 2),
            new SecretButtonInput(2, 1),
            new SecretButtonInput(0, 1)
        };
        ClearCurrentCode();
    }
    
    public void OnButtonDown(int index)
    {
        AddPress(index);
    }

    /// <summary>
    /// Repeating a button raises the open run's count. Another button closes the run and opens a
    /// new one in the next slot, or starts an empty attempt once all slots are used.
    /// </summary>
    private void AddPress(int index)
    {
        if (currentCode[currentIndex] == null)
            currentCode[currentIndex] = new SecretButtonInput(index);
        else if (currentCode[currentIndex].BtnIndex == index)
            currentCode[currentIndex].Presses++;
        else
        {
            currentIndex++;
            if (currentIndex >= currentCode.Length)
                ClearCurrentCode();
            currentCode[currentIndex] = new SecretButtonInput(index);
        }
        CheckEqualityOrClear();
    }

    private bool IsEqual()
    {
        // Only closed runs are checked, since the open run may still grow. After presses 0, 0, 1,
        // slot 0 holds (0, 2) and matches, while (1, 1) is not yet judged.
        for (int i = 0; i < currentIndex; i++)
        {
            SecretButtonInput correct = correctCode[i];
            SecretButtonInput current = currentCode[i];

            if (correct.Equals(current))
                continue;

            return false;
        }
        return true;
    }

    private bool IsCompleted()
    {
        // Every slot must match, including the open last run, so the code completes on the press
        // that gives the final run its count.
        for (int i = 0; i < correctCode.Length; i++)
        {
            SecretButtonInput correct = correctCode[i];
            SecretButtonInput current = currentCode[i];

            if (correct.Equals(current))
                continue;

            return false;
        }
        return true;
    }
    
    private void ClearCurrentCode()
    {
        currentCode = new SecretButtonInput[correctCode.Length];
        currentIndex = 0;
    }
    
    private void CheckEqualityOrClear()
    {
        // The press that exposed a mismatch is dropped with the attempt, so the next press starts
        // at slot 0.
        if (!IsEqual())
            ClearCurrentCode();
        else if (IsCompleted())
        {
            DebugMenu.SetActive(true);
            PlayerPrefs.SetInt("DebugMenu", 1);
            Destroy(gameObject);
        }
    }

    private void DisplayCode(SecretButtonInput[] arr)
    {
        string toDisplay = string.Empty;
        foreach (var element in arr)
        {
            toDisplay += (element != null) ? element.ToString() : "null";
            toDisplay += ", ";
        }
        Debug.Log(toDisplay);
    }

    class SecretButtonInput
    {
        public int BtnIndex;
        public int Presses;

        public SecretButtonInput(int index)
        {
            BtnIndex = index;
            Presses = 1;
        }

        public SecretButtonInput(int index, int presses)
        {
            BtnIndex = index;
            Presses = presses;
        }

        /// <summary>
        /// This is an overload, not an override of object.Equals. A null slot never matches, which
        /// is how unfilled slots fail both checks.
        /// </summary>
        public bool Equals(SecretButtonInput obj)
        {
            if (obj == null)
                return false;

            if (obj.BtnIndex == BtnIndex && obj.Presses == Presses)
                return true;

            return false;
        }

        public override string ToString()
        {
            return BtnIndex + ": " + Presses;
        }
    }
}
