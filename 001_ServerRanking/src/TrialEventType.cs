// Trial event kinds; the number matches TrialEventSaveData (1), TrialEvent2SaveData (2), TrialEvent3SaveData (3).
public enum TrialEventType
{
	NONE = 0,
	MOUNTAIN = 1,
	WOODSTOCKRACE = 2,
	SPECIALSTAGE = 3,
	PLANETTOUR = 4,
}
