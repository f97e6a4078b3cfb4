/*
 * Marks a single field as holding a localized text key.
 */
using UnityEngine;
using System;

namespace OBTAVEL.Localization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class LocalizedTextKeyAttribute : PropertyAttribute
    {
    }
}
