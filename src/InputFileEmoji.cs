/*
 * Blocks UTF-16 surrogate characters, such as most emoji, from being typed into the input field.
 * Returning the null character makes InputField drop the keystroke.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class InputFileEmoji : MonoBehaviour
{

    public InputField mainInputField;

    void Start()
    {
        mainInputField.onValidateInput += ValidateInput;
    }

    public char ValidateInput(string text, int charIndex, char addedChar)
    {
        if (Char.GetUnicodeCategory(addedChar) == System.Globalization.UnicodeCategory.Surrogate)
        {
            return '\0';
        }
        else
        {
            return addedChar;
        }
    }
}
