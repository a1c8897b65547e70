/*
 * Declares a string-keyed dictionary of Rule objects with two private fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class PF_GameRules : MonoBehaviour
{
    Dictionary<string, Rule> rules;
}

public class Rule
{
    int displayName;
    object value;
}
