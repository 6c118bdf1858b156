/*
 * Turns each typed line into input for the running scene: Run splits off the first word as the
 * command and hands the rest on as its argument. Wait, tap, swipe and key advance the host through
 * EngineHost.Step in frames of FRAME seconds, so scripts run between inputs. Click and show do not
 * step: click calls a named button's onClick directly, and show prints the visible hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The example's typed commands: wait S, tap, swipe up|down|left|right, click NAME [N], key NAME, show.
/// </summary>
public static class Commands
{
	public const float FRAME = 1f / 60f;
	/// <summary>
	/// Read once, when Commands is first used. Integer division applies, so a width of 1081 gives x
	/// 540.
	/// </summary>
	static readonly Vector2 CENTRE = new Vector2 (Screen.width / 2, Screen.height / 2);

	public static void Run(string line)
	{
		// A count of 2 keeps everything after the first word together, so "click Play 2" gives
		// command click and argument "Play 2". A blank line leaves no words and is ignored.
		string[] words = line.Trim ().Split (' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words [1].Trim () : "";
		switch (words.Length == 0 ? "" : words [0])
		{
		case "":
			break;
		case "wait":
			Wait (float.Parse (arg, CultureInfo.InvariantCulture));
			break;
		case "tap":
			Touch (true, CENTRE);
			Touch (false, CENTRE);
			break;
		case "swipe":
			Vector2 dir = arg == "up" ? Vector2.up : arg == "down" ? Vector2.down : arg == "left" ? Vector2.left : Vector2.right;
			// This makes five pressed frames at 0, 50, 100, 150 and 200 pixels from the centre,
			// then one release frame at 200.
			for (int i = 0; i <= 4; i++)
				Touch (true, CENTRE + dir * (50 * i));
			Touch (false, CENTRE + dir * 200);
			break;
		case "click":
			Click (arg);
			break;
		case "key":
			// Key names ignore case, so "space" parses as KeyCode.Space; an unknown name throws.
			EngineHost.HoldKey ((KeyCode)Enum.Parse (typeof(KeyCode), arg, true));
			EngineHost.Step (FRAME);
			break;
		case "show":
			foreach (GameObject root in EngineHost.roots)
				Show (root, 1f);
			break;
		default:
			Console.WriteLine ("commands: wait S | tap | swipe up|down|left|right | click NAME [N] | key NAME | show");
			break;
		}
	}

	public static void Wait(float seconds)
	{
		for (int frames = (int)Math.Round (seconds / FRAME); frames > 0; frames--)
			EngineHost.Step (FRAME);
	}

	static void Touch(bool down, Vector2 position)
	{
		EngineHost.SetPointer (down, position);
		EngineHost.Step (FRAME);
	}

	// The Nth (from 1) active, interactable button on an object of that name.
	static void Click(string arg)
	{
		string[] parts = arg.Split (' ');
		// With more than one word the last word is the count, so "Play 2" gives n 2 and name Play.
		int n = parts.Length > 1 ? int.Parse (parts [parts.Length - 1]) : 1;
		string name = parts.Length > 1 ? arg.Substring (0, arg.LastIndexOf (' ')) : arg;
		List<Button> found = new List<Button> ();
		// GetComponentsInChildren without true skips inactive objects, and hierarchy order decides
		// which match is the Nth.
		foreach (GameObject root in EngineHost.roots)
			foreach (Button b in root.GetComponentsInChildren<Button> ())
				if (b.name == name && b.enabled && b.interactable)
					found.Add (b);
		if (found.Count < n)
			Console.WriteLine ("no button " + arg);
		else
			found [n - 1].onClick.Invoke ();
	}

	// Prints each visible object: its text, image, button or sprite with its position.
	static void Show(GameObject go, float alpha)
	{
		if (!go.activeInHierarchy)
			return;
		CanvasGroup group = go.GetComponent<CanvasGroup> ();
		if (group != null)
			alpha *= group.alpha;
		// Alpha is the product of every CanvasGroup on the object and above it. A 0.5 group under
		// a 0.01 group gives 0.005, so that subtree is skipped.
		if (alpha <= 0.01f)
			return;
		List<string> parts = new List<string> ();
		Text text = go.GetComponent<Text> ();
		if (text != null && text.enabled)
			parts.Add ("Text \"" + text.text + "\"");
		Image image = go.GetComponent<Image> ();
		if (image != null && image.enabled && image.color.a > 0.01f)
			parts.Add ("Image");
		Button button = go.GetComponent<Button> ();
		if (button != null && button.enabled)
			parts.Add (button.interactable ? "Button" : "Button (not interactable)");
		SpriteRenderer sprite = go.GetComponent<SpriteRenderer> ();
		if (sprite != null && sprite.enabled && sprite.color.a > 0.01f)
			parts.Add ("Sprite at " + go.transform.position);
		if (parts.Count > 0)
			Console.WriteLine (go.name + ": " + string.Join (", ", parts));
		for (int i = 0; i < go.transform.childCount; i++)
			Show (go.transform.GetChild (i).gameObject, alpha);
	}
}
