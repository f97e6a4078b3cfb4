/*
 * Attribute for provider classes that holds a network name and a singleton flag; method holds the
 * factory method name Create.
 */
using System;
using UnityEngine;

namespace OBTAVEL.ADS.Core
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AdsProviderNetAttribute : System.Attribute
    {
        public const string method = "Create";
        public readonly string network;
        public readonly bool singleton;

        public AdsProviderNetAttribute(string network)
        {
            this.network = network;
            this.singleton = false;
        }

        public AdsProviderNetAttribute(string network, bool singleton)
        {
            this.network = network;
            this.singleton = singleton;
        }
    }
}
