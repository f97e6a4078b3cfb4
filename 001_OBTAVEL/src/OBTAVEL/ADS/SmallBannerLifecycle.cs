/*
 * Small-banner lifecycle that hides the banner on a fixed set of scenes and forces a position on
 * three others. StaticAwake marks the type as awakened and registers a new instance with
 * ServiceFade. Visibility and position queries check the local tables first and fall back to the
 * base class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OBTAVEL.ADS.Core;



namespace OBTAVEL.ADS
{

	public class SmallBannerLifecycle : SmallBannerAdLifecycle
	{
		readonly HashSet<string> not_allowed_scenes;
		readonly Dictionary<string, AdPosition> position_override_scenes;

		public SmallBannerLifecycle()
		{
			not_allowed_scenes = new HashSet<string>();
			not_allowed_scenes.Add(Scenes.MainMenu);
			not_allowed_scenes.Add(Scenes.PurchaseMeNew);
			not_allowed_scenes.Add(Scenes.RateMeScene);
			not_allowed_scenes.Add(Scenes.HomeADSBox);
			not_allowed_scenes.Add(Scenes.NewJamStove);
			not_allowed_scenes.Add(Scenes.Ekler);
			not_allowed_scenes.Add(Scenes.duhovka);
			not_allowed_scenes.Add(Scenes.plita);

			position_override_scenes = new Dictionary<string, AdPosition>()
			{
				{Scenes.level4.ToString(), AdPosition.TOP},
				{Scenes.Eating.ToString(), AdPosition.AUTO},
				{Scenes.NewJam.ToString(), AdPosition.TOP}
				};
		}
		
		/// <summary>
		/// The new modifier hides the base StaticAwake, so this version registers an instance of
		/// this subclass.
		/// </summary>
		[AwakeStatic(false)]
		new public static void StaticAwake()
		{
			AwakeStatic.Done(typeof(SmallBannerLifecycle));
			ServiceFade.AddReceiver(new SmallBannerLifecycle());
		}

		protected override bool IsVisibleOnScene(string scene_name)
		{
			// A scene listed here is hidden even if the base would show it.
			return !not_allowed_scenes.Contains (scene_name) && base.IsVisibleOnScene(scene_name);
		}	

		protected override AdPosition GetPositionOnScene(string scene_name)
		{
			// Example: the scene named by Scenes.level4 always gets TOP, and unlisted scenes keep
			// the base position.
			return position_override_scenes.ContainsKey(scene_name) ?
				position_override_scenes[scene_name] : base.GetPositionOnScene(scene_name);
		}
	}
}
