// The host's part of a scene file: helpers that create GameObjects with the project's components
// and their inspector values, and blank placeholders for art.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	static class Build
	{
		public static GameObject Go(string name, Transform parent = null, bool active = true)
		{
			var go = new GameObject(name);
			if (parent != null) { go.transform.SetParent(parent, false); }
			go.SetActive(active);
			return go;
		}

		public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
		{
			T c = go.AddComponent<T>();
			init?.Invoke(c);
			return c;
		}

		public static Text Text(string name, Transform parent, string text = "")
		{
			return Add<Text>(Go(name, parent), t => t.text = text);
		}

		/// <summary>A text whose content is the language file's tag, as TextGetTag sets it.</summary>
		public static Text Tag(string name, Transform parent, string tag)
		{
			Text t = Text(name, parent);
			Add<TextGetTag>(t.gameObject, g => g.mTag = tag);
			return t;
		}

		public static SpriteText Sprite(string name, Transform parent, string text = "")
		{
			return Add<SpriteText>(Go(name, parent), t => t.Text = text);
		}

		/// <summary>An EZ GUI button with a label and the script that handles its taps.</summary>
		public static T Button<T>(string name, Transform parent, string labelTag, Action<T> init = null) where T : Component
		{
			GameObject go = Go(name, parent);
			UIButton button = Add<UIButton>(go);
			if (labelTag != null) { Tag("Label", go.transform, labelTag); }
			if (typeof(ButtonAction).IsAssignableFrom(typeof(T)))
			{
				button.scriptWithMethodToInvoke = Example.Sound.Effect(go, Example.Sound.Click);
				button.methodToInvoke = "ButtonClick";
			}
			return Add(go, init);
		}

		/// <summary>A button whose tap calls a method by name, as EZ GUI's methodToInvoke does.</summary>
		public static UIButton Invoker(string name, Transform parent, string labelTag, MonoBehaviour script, string method)
		{
			GameObject go = Go(name, parent);
			if (labelTag != null) { Tag("Label", go.transform, labelTag); }
			return Add<UIButton>(go, b => { b.scriptWithMethodToInvoke = script; b.methodToInvoke = method; });
		}

		public static AnimationClip Clip(string name, float length, params AnimationEvent[] events)
		{
			return AnimationClip.Create(name, length, events);
		}

		public static AnimationEvent Event(float time, string function)
		{
			return new AnimationEvent { time = time, functionName = function };
		}

		/// <summary>A popup with its show and hide clips; the hide clip ends by calling PopupDisappears.</summary>
		public static T Popup<T>(string name, Transform parent, Action<T> init = null) where T : Popup
		{
			GameObject go = Go(name, parent);
			Animation anim = Add<Animation>(go, a => a.playAutomatically = false);
			AnimationClip show = Clip(name + "_in", 0.25f), hide = Clip(name + "_out", 0.25f, Event(0.25f, "PopupDisappears"));
			anim.AddClip(show, show.name);
			anim.AddClip(hide, hide.name);
			T popup = Add<T>(go, p => { p.mActivateAnimation = show; p.mDeactivateAnimation = hide; });
			Add<PopupDisappear>(go, d => d.mPopup = popup);
			init?.Invoke(popup);
			return popup;
		}

		/// <summary>Sets a serialized field the scene file holds, private ones included.</summary>
		public static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
		}

		public static object Get(object target, string field)
		{
			return target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(target);
		}

		public static Renderer Quad(string name, Transform parent)
		{
			return Add<MeshRenderer>(Go(name, parent), r => r.material = new Material { name = name });
		}

		public static AudioClip Audio(string name, float length = 0.5f) { return AudioClip.Create(name, length); }
	}
}
