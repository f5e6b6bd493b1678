/*
 * Validates named text inputs against registered lists of Condition objects and keeps one error
 * message per input. Names must be registered with AddValidation before Validate or ValidateAll is
 * called. Each run trims the value, resets that input's message and rebuilds it from the failing
 * conditions, which GetErrorMessage then returns. Clear resets the messages but keeps the
 * conditions.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Utils.Condition;
using PeldaRia.UI;

namespace Sydenor.UI.Utils;

public class InputValidator
{
    /// <summary>
    /// Dictionary.Add throws if the name is already registered, so use UpdateValidation to replace
    /// conditions.
    /// </summary>
    public void AddValidation(string inputName, List<Condition> conditions)
    {
        inputData.Add(inputName, new InputFieldValidationData(conditions));
    }

    /// <summary>
    /// Names that are not registered are ignored here rather than added.
    /// </summary>
    protected void UpdateValidation(string inputName, List<Condition> conditions)
    {
        if (inputData.ContainsKey(inputName))
        {
            inputData[inputName] = new InputFieldValidationData(conditions);
        }
    }

    public string GetErrorMessage(string inputName)
    {
        return inputData[inputName].message;
    }

    public bool Validate(KeyValuePair<string, string> input)
    {
        return Validate(input.Key, input.Value);
    }

    public bool Validate(string inputName, string value)
    {
        if (inputData[inputName] == null)
        {
            throw new Exception("form validator tries to validate unregistered input");
        }

        value = value.Trim();

        var valid = true;

        // Starts as null, so an input with no failures reports a null message.
        inputData[inputName].message = null;

        foreach (var condition in inputData[inputName].conditions)
        {
            if (condition.Validate(value))
            {
                continue;
            }

            // Appending to null yields just the new text. Two failures "A" and "B" build "A\nB\n",
            // which is trimmed below to "A\nB".
            inputData[inputName].message += $"{condition.GetErrorMessage()}{Environment.NewLine}";
            valid = false;
            // With Cumulate off, only the first failing condition's message is kept.
            if (!Cumulate)
            {
                break;
            }
        }

        if (inputData[inputName].message != null)
        {
            inputData[inputName].message = inputData[inputName].message.Trim();
        }

        return valid;
    }

    public bool ValidateAll(IDictionary<string, string> inputs)
    {
        var result = true;

        // Uses &= rather than && so every input is validated and gets its message even after an
        // earlier failure.
        foreach (var input in inputs) result &= Validate(input);

        return result;
    }

    protected bool Cumulate { get; set; } = true;

    public void Clear()
    {
        foreach (var key in new List<string>(inputData.Keys))
        {
            inputData[key].message = null;
        }
    }

    private readonly Dictionary<string, InputFieldValidationData> inputData = new();

    private class InputFieldValidationData
    {
        public string message;
        public readonly List<Condition> conditions;

        public InputFieldValidationData(List<Condition> conditions)
        {
            this.conditions = conditions;
        }
    }
}
