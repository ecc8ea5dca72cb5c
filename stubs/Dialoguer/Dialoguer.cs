// Replacement for Dialoguer (dialogue system): plays the dialogues of the text asset "Dialogues" (JSON) node by node, raising its events.
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using DialoguerTypes;

namespace DialoguerTypes
{
	// What a text node shows: speaker name, portrait (face id, e.g. "Alejandro_Neutral"), text and the choices (empty when none).
	public class DialoguerTextData
	{
		public string name, portrait, text;
		public string[] choices;
	}

	public class DialoguerEvents
	{
		public event Action onStarted;
		public event Action onEnded;
		public event Action<DialoguerTextData> onTextPhase;

		internal void Started() => onStarted?.Invoke();
		internal void Ended() => onEnded?.Invoke();
		internal void TextPhase(DialoguerTextData d) => onTextPhase?.Invoke(d);
	}

	// The data file: {"dialogues":[{"id":0,"name":"Intro","nodes":[{"name":..,"portrait":..,"text":..,"choices":[{"text":..,"next":..}],"next":..}]}]}
	// next: absent = the following node, -1 = end, n = node n (past the last node ends too).
	public class DialogueDataFile { public List<DialogueData> dialogues; }
	public class DialogueData { public int id; public string name; public List<DialogueNode> nodes; }
	public class DialogueNode { public string name, portrait, text; public List<DialogueChoice> choices; public int next = DialogueChoice.Following; }
	public class DialogueChoice { public const int Following = int.MinValue; public string text; public int next = Following; }
}

public static class Dialoguer
{
	public static readonly DialoguerEvents events = new DialoguerEvents();

	static readonly Dictionary<int, DialogueData> _dialogues = new Dictionary<int, DialogueData>();
	static DialogueData _current;
	static int _node;

	public static void Initialize()
	{
		_dialogues.Clear();
		_current = null;
		TextAsset asset = Resources.Load<TextAsset>("Dialogues");
		if (asset == null) { Debug.LogError("Dialoguer: text asset 'Dialogues' not found"); return; }
		foreach (DialogueData d in JsonMapper.ToObject<DialogueDataFile>(asset.text).dialogues) _dialogues[d.id] = d;
	}

	public static void StartDialogue(DialoguerDialogues dialogue) => StartDialogue((int)dialogue);

	public static void StartDialogue(int dialogueId)
	{
		if (!_dialogues.TryGetValue(dialogueId, out DialogueData d)) { Debug.LogError("Dialoguer: no dialogue " + dialogueId); return; }
		_current = d;
		_node = 0;
		events.Started();
		Show();
	}

	// Goes on from the current node (through the given choice on a node with choices).
	public static void ContinueDialogue(int choice = 0)
	{
		if (_current == null) return;
		DialogueNode n = _current.nodes[_node];
		int next = n.choices != null && n.choices.Count > 0 ? n.choices[Mathf.Clamp(choice, 0, n.choices.Count - 1)].next : n.next;
		_node = next == DialogueChoice.Following ? _node + 1 : next;
		Show();
	}

	public static void EndDialogue()
	{
		if (_current == null) return;
		_current = null;
		events.Ended();
	}

	static void Show()
	{
		if (_node < 0 || _node >= _current.nodes.Count) { EndDialogue(); return; }
		DialogueNode n = _current.nodes[_node];
		var choices = new List<string>();
		if (n.choices != null) foreach (DialogueChoice c in n.choices) choices.Add(c.text);
		events.TextPhase(new DialoguerTextData { name = n.name, portrait = n.portrait, text = n.text, choices = choices.ToArray() });
	}
}
