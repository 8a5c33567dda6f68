using UnityEngine;
using UnityEngine.SceneManagement;

public class EventManager : MonoBehaviour
{
	/// <summary>
	/// Public counters are meant to be watched in the Inspector; Update refreshes the live values
	/// every frame.
	/// </summary>
	public bool testEvents;
	public float PlayTimeMin;
	public float PlayTimeSeg;

	public float cervezainicial;
	public float cervezaAgregada;
	public int cervezaDeTorres;
	public int cervezaDeTabernas;
	public float CervezaActual;

	public int LootersInvocados;
	public int ShieldersInvocados;
	public int ChiefsInvocados;
	public int CheatersInvocados;
	public int CoopersInvocados;
	public int HarasserInvocados;
	public int VulturesInvocados;
	public int RidersInvocados;

	public float PlayerHP;
	public float hpDoor;

	public int LootersDie;
	public int ShieldersDie;
	public int ChiefsDie;
	public int CheatersDie;
	public int CoopersDie;
	public int HarasserDie;
	public int VulturesDie;
	public int RidersDie;
	public int WolfDie;

	public float TotalDamageLooters;
	public float TotalDamageShielders;
	public float TotalDamageChiefs;
	public float TotalDamageCheaters;
	public float TotalDamageCoopers;
	public float TotalDamageHarasser;
	public float TotalDamageVultures;
	public float TotalDamageRider;
	public float TotalDamageWolf;


	public bool WinCondition;
    public bool LooseCondition;



	//References

	private DialogueManager dialogueManager;
	private LevelState levelState;
	private int currentEventId;
	CastleGate doorHp;
	public string LevelNow = string.Empty;
	[HideInInspector]
    public int totalTowerDestroy;


    void Awake()
	{
		doorHp = GameObject.Find("Gate").GetComponent<CastleGate>();
		dialogueManager = GameObject.Find("DialogueManager").GetComponent<DialogueManager>();
		levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
		LevelNow = SceneManager.GetActiveScene().name;
		// Records the starting beer once, so later values can be compared with the amount the
		// level began with.
		cervezainicial = levelState.beer;
	}

	private void Update()
	{
		PlayerHP = levelState.GetLife();
		WinCondition = levelState.GetWinConditionState();
		LooseCondition = levelState.GetLooseConditionState();
		hpDoor = doorHp.hp;
		CervezaActual = levelState.beer;
	}

	public int GetCurrentEvent()
	{
		return currentEventId;
	}

	/// <summary>
	/// If the game is not paused and the event asks for it, we pause the game without showing the pause menu,
	/// so we can read those dialogues without a problem; then the event is started in the dialogue manager
	/// </summary>
	/// <param name="aEventIndex">The index of the Event.</param>
	/// <param name="aPauseGame">if set to <c>true</c> [a pause game].</param>
	public void StartEvent(int aEventIndex, bool aPauseGame)
	{
		//we check if it's not paused, we pause the game and set the condition showMenuPause to false. That if it is paused do not trigger the pause menu
		if (levelState != null)
		{
			// The menu flag is cleared so this pause shows only the dialogue and no pause menu; a
			// pause that was already on is left as it is.
			if (!levelState.gamePaused && aPauseGame)
			{
				levelState.gamePaused = true;
				levelState.showMenuPause = false;
			}
		}

		if(dialogueManager != null)
        {
			dialogueManager.StartEvent(aEventIndex);
		}
	}


	/// <summary>
	/// ChangeEvent moves on to the next event, one by one.
	/// </summary>
	public void ChangeEvent()
	{
		// Only increments; it does not start the next event or check it against the number of
		// parsed events.
		currentEventId++;
	}

	/// <summary>
	/// When starting a new level, it resets the initial values
	/// </summary>
	private void ResetInitValues()
	{
		// Not every counter is cleared here: deaths, damage, riders and beer from towers or
		// taverns keep their values.
		cervezaAgregada = 0f;
		LootersInvocados = 0;
		ShieldersInvocados = 0;
		ChiefsInvocados = 0;
		CheatersInvocados = 0;
		CoopersInvocados = 0;
		HarasserInvocados = 0;
		VulturesInvocados = 0;
	}
}
