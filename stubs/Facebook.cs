// Stands in for Facebook's Unity SDK: its loader hands the platform's implementation on.
using UnityEngine;

public interface IFacebook { }

namespace FB {

	public abstract class CompiledFacebookLoader : MonoBehaviour {
		public static IFacebook loaded;
		protected abstract IFacebook fb { get; }

		void Start () {
			loaded = fb;
		}
	}

	public static class FBComponentFactory {
		public static T GetComponent<T> () where T : Component, new() {
			var sdk = GameObject.Find ("Facebook") ?? new GameObject ("Facebook");
			return sdk.GetComponent<T> () ?? sdk.AddComponent<T> ();
		}
	}

	// The native iOS bridge; nothing calls into it.
	public class IOSFacebook : MonoBehaviour, IFacebook { }
}
