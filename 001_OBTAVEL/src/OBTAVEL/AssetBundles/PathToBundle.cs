/*
 * Obsolete alias of PathInfo whose two constructors pass their arguments straight to the matching
 * PathInfo constructors.
 */
using UnityEngine;
using System;
using OBTAVEL;

namespace OBTAVEL.AssetBundles
{
    [Obsolete("Class renamed to OBTAVEL.PathInfo")]
    public class PathToBundle : PathInfo 
    {
        public PathToBundle(string postfix, bool unique = true) : base(postfix, unique) { }
        public PathToBundle(string prefix, string postfix) : base(prefix, postfix) { }
    }
}
