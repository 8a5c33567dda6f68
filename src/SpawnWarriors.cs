using System.Collections.Generic;
using UnityEngine;

public class SpawnWarriors : MonoBehaviour
{
    public GameObject objectToSpawn;
    GameObject warrior;
    public int cantWarriors;
    public GameObject[] pathes;

    public int positionSpawn;
    public bool canDropUnits;
    private float timer;
    public float cDSpawnUnit;   //cd entre spawns
    public float cDMinSpawn;    //cd min en el que clampea el spawn
    public float delayIcon; //delay entre la aparicion del icono y el spawn de los warriors
    List < GameObject > warriorsInScene = new List<GameObject>(); //lista de warriors en la escena = cant warriors spawneados
	private float cDSpawnUnitMax;   //cd original
	private GameObject gate;
	private float maxHpGate;   //hp maximo de la gate
    private LevelState levelState;

    public int maxWarriorsInScene;  //cant max de warriors que pueden estar en la escena
    public float porcentToChangeCD; //a partir de que porcentaje de vida se actualiza el cd
    private float lastHpChange; //ultimo hp que estaba cuando se actualizo el cd
    public GameObject alertIcon;
    private bool parpadeo;

    void Start()
    {
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();

		// Keep the original cooldown so every reduction step is a fixed 1% of it.
		cDSpawnUnitMax = cDSpawnUnit;
		gate = GameObject.Find("Gate");
		maxHpGate = GameObject.Find("Gate").GetComponent<CastleGate>().GetHp();
        lastHpChange = maxHpGate;
        alertIcon.SetActive(false);
    }

    void Update()
    {
        if( levelState != null && !levelState.gamePaused && levelState.StartLevel)
        {
            ControllCDSpawn();   //actualizacion del cd
            UpdateWarriorInSceneList();
            // The timer only runs while a whole squad of cantWarriors still fits under
            // maxWarriorsInScene, so a full scene holds the countdown.
            if(!canDropUnits && warriorsInScene.Count < maxWarriorsInScene && warriorsInScene.Count + cantWarriors <= maxWarriorsInScene && cDSpawnUnit >= cDMinSpawn)
            {
                timer += Time.deltaTime;
                // From delayIcon seconds before the spawn, the icon toggles every 0.25 s. The
                // parpadeo flag keeps only one pending Invoke at a time.
                if(timer >= cDSpawnUnit - delayIcon && !parpadeo)
                {
                    parpadeo = true;
                    Invoke("Parpadeo", 0.25f);
                }
                else if (timer < cDSpawnUnit - delayIcon && alertIcon.activeInHierarchy && !parpadeo)
                {
                    parpadeo = true;
                    Invoke("Parpadeo", 0.25f);
                }
                if(timer >= cDSpawnUnit)
                {
                    canDropUnits = true;
                    Spawn();
                    timer = 0;
                }
            }

        }
    }

    void Parpadeo()
    {
        if(alertIcon.activeInHierarchy)
        {
            alertIcon.SetActive(false);
        }
        else
        {
            alertIcon.SetActive(true);
        }
        parpadeo = false;
        
    }
    
	private void ControllCDSpawn(){     //actualizacion del cd
		// Threshold is one step below the last reference, e.g. max hp 1000 and porcentToChangeCD
		// 10 give steps every 100 hp: 1000, 900, 800.
		float aux = lastHpChange - maxHpGate*porcentToChangeCD/100;

        if(gate != null && gate.GetComponent<CastleGate>().GetHp() <= aux){     //si aplica

            if(cDSpawnUnit != cDMinSpawn)   //nunca entrara aca si ya llego el cd al minimo
			    cDSpawnUnit -= (cDSpawnUnitMax)/100;     //actualizacion del cd actual
            if(cDSpawnUnit < cDMinSpawn)
                cDSpawnUnit = cDMinSpawn;
            // The reference moves only one step per frame, so a large hit is caught up over
            // several frames.
            lastHpChange = aux;     //actualizacion de la referencia
		}
	}

    private void Spawn()
    {
        if (canDropUnits)
        {
            // positionSpawn 1 to 8 picks the offset direction from the spawner. Positions offset
            // to the right (3, 5, 8) flip the sprite.
            for (int i = 1; i <= cantWarriors; i++)
            {
                int random = UnityEngine.Random.Range(0, pathes.Length);
				if (positionSpawn == 1)
				{
					warrior = Instantiate(objectToSpawn, new Vector2(transform.position.x - RandomPositionX(), transform.position.y + RandomPositionY()), Quaternion.identity);
                    warrior.GetComponent<SpriteRenderer>().flipX = false;
				}
				if (positionSpawn == 2)
				{
					warrior = Instantiate(objectToSpawn, new Vector2(transform.position.x, transform.position.y + RandomPositionY()), Quaternion.identity);
                    warrior.GetComponent<SpriteRenderer>().flipX = false;
				}
				if (positionSpawn == 3)
				{
					warrior = Instantiate(objectToSpawn, new Vector2(transform.position.x + RandomPositionX(), transform.position.y + RandomPositionY()), Quaternion.identity);
                    warrior.GetComponent<SpriteRenderer>().flipX = true;

				}
				if (positionSpawn == 4)
				{
					warrior = Instantiate(objectToSpawn, new Vector2(transform.position.x - RandomPositionX(), transform.position.y + RandomPositionAlternate()), Quaternion.identity);
                    warrior.GetComponent<SpriteRenderer>().flipX = false;
				}
				if (positionSpawn == 5)
				{
					warrior = Instantiate(objectToSpawn, new Vector2(transform.position.x + RandomPositionX(), transform.position.y+ RandomPositionAlternate()), Quaternion.identity);
                    warrior.GetComponent<SpriteRenderer>().flipX = true;
				}
				if (positionSpawn == 6)
				{
					warrior = Instantiate(objectToSpawn, new Vector2(transform.position.x - RandomPositionX(), transform.position.y - RandomPositionY()), Quaternion.identity);
                    warrior.GetComponent<SpriteRenderer>().flipX = false;
				}
				if (positionSpawn == 7)
                {
                    warrior = Instantiate(objectToSpawn, new Vector2(transform.position.x, transform.position.y - RandomPositionY()), Quaternion.identity);
                    warrior.GetComponent<SpriteRenderer>().flipX = false;
                }
                
                if (positionSpawn == 8)
                {
                    warrior = Instantiate(objectToSpawn, new Vector2(transform.position.x + RandomPositionX(), transform.position.y - RandomPositionY()), Quaternion.identity);
                    warrior.GetComponent<SpriteRenderer>().flipX = true;
                }

                warrior.GetComponent<HumanWarrior>().SetPathObject(pathes[random]);
                warriorsInScene.Add(warrior);   //lo mando a la lista
                GameObject.Find("DistanceManager").GetComponent<KeepDistance>().listEnemies.Add(warrior);
            }

            canDropUnits = false;
        }
    }

    /// <summary>
    /// Destroyed warriors compare equal to null in Unity, so this frees their slots in the live
    /// count.
    /// </summary>
    void UpdateWarriorInSceneList(){    //me fijo si me cambio la escena (por si alguno es destruido) y actualizo la lista si es necesario
        if(warriorsInScene.Count > 0){
            for (int i = warriorsInScene.Count - 1; i >= 0; i--)
            {
                if(warriorsInScene[i] == null){     //significaria que me cambio la escena
                    warriorsInScene.Remove(warriorsInScene[i]); //lo remuevo de la lista
                }
            }
        }
    }

    public float GetTimer(){
        return timer;
    }
    public float GetCooldownSpawn(){
        return cDSpawnUnit;
    }

    int RandomPositionX()
    {
        // Integer Range excludes the upper bound: offset is 150 to 299.
        int random = UnityEngine.Random.Range(150, 300); 
           return random;
    }   
        int RandomPositionY()
    {
             int random = UnityEngine.Random.Range(150, 300);
        return random;
    }
    int RandomPositionAlternate()
    {
        // 0 to 99, negated when the second roll (1 or 2) is 1, so the sign is even odds.
        int random = UnityEngine.Random.Range(0, 100);
        var i = UnityEngine.Random.Range(1, 3);
        if(i == 1){ random = -random;}
        return random;
    }

}
