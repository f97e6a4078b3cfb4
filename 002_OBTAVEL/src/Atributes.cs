using UnityEngine;
using System;

namespace OBTAVEL
{
    /// <summary>
    /// Вызывает метод, помеченный атрибутом, во время жизни игры в этом приоритете.
    /// Если before_all = true, то метод выполнится раньше.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class AwakeStaticAttribute : RuntimeInitializeOnLoadMethodAttribute {
		/// <summary>
		/// In the editor, every marked method runs before the scene loads, whatever before_all
		/// says.
		/// </summary>
		public AwakeStaticAttribute(bool before_all = false) : base(
			Application.isEditor || before_all ? RuntimeInitializeLoadType.BeforeSceneLoad : RuntimeInitializeLoadType.AfterSceneLoad ) { }
    }

    /// <summary>
    /// Index which chosed in bundlesDrawer. Index -1 - nothing is chosen.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
    public class BundleIndexAttribute : PropertyAttribute {
        public BundleIndexAttribute(){}
    }
}
