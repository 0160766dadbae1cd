// Stand-in for Unity's Input and immediate-mode GUI (not rebuilt): the host sets the input of a
// frame, and each draw call writes one line of what the frame drew.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		// Screen pixels from the bottom left, as in Unity.
		public static Vector3 mousePosition;
		public static bool mouseDown, mouseHeld, mouseUp;
		public static KeyCode keyUp;

		public static bool GetMouseButtonDown(int button){
			return mouseDown;
		}

		public static bool GetMouseButton(int button){
			return mouseHeld;
		}

		public static bool GetMouseButtonUp(int button){
			return mouseUp;
		}

		public static bool GetKeyUp(KeyCode key){
			return keyUp == key;
		}

		// A press, release or key lasts one frame.
		internal static void EndFrame(){
			mouseDown = mouseUp = false;
			keyUp = KeyCode.None;
		}
	}

	public enum EventType {
		Repaint
	}

	// The player loop runs OnGUI once a frame, as the repaint.
	public class Event {
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
	}

	public static class GUI {
		public static GUISkin skin;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		// What the last frame drew: kind, text or texture, style and rect in screen pixels.
		public static List<string> drawn = new List<string>();
		internal static Vector2 area;
		private static bool released;

		internal static void BeginFrame(){
			drawn.Clear();
			matrix = Matrix4x4.identity;
			released = false;
		}

		private static Rect Draw(string kind, Rect r, string text, string style){
			Rect screen = new Rect((area.x + r.x) * matrix.m00, (area.y + r.y) * matrix.m11, r.width * matrix.m00, r.height * matrix.m11);
			drawn.Add(kind + " \"" + text + "\" " + style + " " + screen);
			return screen;
		}

		// True in the frame the mouse is released over it, for the first button that takes it.
		public static bool Button(Rect position, string text, string style){
			Rect screen = Draw("Button", position, text, style);
			if(released || !Input.mouseUp || !screen.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y))){
				return false;
			}
			released = true;
			return true;
		}

		public static void Label(Rect position, string text, string style){
			Draw("Label", position, text, style);
		}

		public static void Box(Rect position, string text, string style){
			Draw("Box", position, text, style);
		}

		public static void DrawTexture(Rect position, Texture2D image){
			Draw("Texture", position, image == null ? "none" : image.name, "");
		}
	}

	public static class GUILayout {
		public static void BeginArea(Rect screenRect){
			GUI.area = new Vector2(screenRect.x, screenRect.y);
		}

		public static void EndArea(){
			GUI.area = Vector2.zero;
		}
	}

	public static class GUILayoutUtility {
		public static Rect GetRect(float width, float height){
			return new Rect(0, 0, width, height);
		}
	}
}
