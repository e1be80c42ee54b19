/*
 * Declares a helper type that only its own code can construct, with one empty method.
 */
using UnityEngine;
using UnityEngine.UI;
using Json = Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft;
using DG.Tweening;
using DalvoRia;

namespace EzStoryboard.Player
{
	public sealed class EzStoryboardHelper
	{
		private EzStoryboardHelper (){}

		void EzStoryboardHe (string escJSON) {}
	}
}
