/*
 * An offer tied to a list of scenes and ranked by priority. Its TryShow is called on a scene
 * change and answers with an OfferReply.
 */
using System.Collections.Generic;

namespace OBTAVEL
{
	public enum OfferReply : byte
	{
		Skipped = 0,
		ShownNoAds = 1,
		ShowWithAds = 2,
	}

	public interface ISceneOffer
	{
		bool IsEmpty();
		bool IsValid();
		int priority { get; }
		OfferReply TryShow(string current_scene, string target_scene);
		ICollection<string> ScenesList();
		string OfferScene();
	}
}
