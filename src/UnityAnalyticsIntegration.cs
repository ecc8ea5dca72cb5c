/*
 * Reports four game moments to Unity Analytics as custom events: a new game, a checkpoint load, a
 * game over with the day, supplies, fire, wood, survivor count and quest index, and a character's
 * death with its name, day and condition stats. Each public method builds the event's parameter
 * dictionary and hands it to Send, the one place that calls Analytics.CustomEvent.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * [Singleton] Sends the game's events to Unity Analytics.
 */
public class UnityAnalyticsIntegration : TPSingleton<UnityAnalyticsIntegration>
{
	#region Public Methods
	public void SendNewGameEvent()
	{
		Send("NewGame", new Dictionary<string, object>());
	}

	public void SendCheckpointLoadedEvent()
	{
		Send("CheckpointLoaded", new Dictionary<string, object>());
	}

	public void SendGameOverEvent(int dayNumber, int waterSupplies, int fruits, int campFireIntensity, int wood, int nbSurvivors, int questIndex)
	{
		// These keys are the parameter names Unity Analytics records, so renaming one starts a new
		// parameter instead of continuing the old one.
		Send("GameOver", new Dictionary<string, object>() {
			{ "Day", dayNumber },
			{ "WaterSupplies", waterSupplies },
			{ "Fruit", fruits },
			{ "FireIntensity", campFireIntensity },
			{ "Wood", wood },
			{ "Survivors", nbSurvivors },
			{ "QuestIndex", questIndex }
		});
	}

	public void SendCharacterDeadEvent(string characterName, int dayNumber, int hunger, int fatigue, int sickness, int injury, int depression)
	{
		Send("CharacterDead", new Dictionary<string, object>() {
			{ "Character", characterName },
			{ "Day", dayNumber },
			{ "Hunger", hunger },
			{ "Fatigue", fatigue },
			{ "Sickness", sickness },
			{ "Injury", injury },
			{ "Depression", depression }
		});
	}
	#endregion

	protected void Send(string eventName, IDictionary<string, object> data)
	{
		UnityEngine.Analytics.Analytics.CustomEvent(eventName, data);
	}
}
