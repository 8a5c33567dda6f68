using UnityEngine;

/// <summary>
/// Spawner that creates a hero once the gate's hp percentage falls to hpPorcentToSpawnTower, then
/// destroys itself.
/// </summary>
public class HeroeSpawn : MonoBehaviour
{
    /// <summary>
    /// Deffinimos el tiempo que tardan en spawnear el hero.
    /// </summary>
    public float timeToSpawn;
    /// <summary>
    /// Referenciamos a que prefav tenemos que spawnear
    /// </summary>
    public GameObject objectToSpawn;
    /// <summary>
    /// definimos la posicion en la que spawnear el hero.
    /// </summary>
    public Transform positionSpawn;
    /// <summary>
    /// definimos la cantidad de Heros que queremos spawnear.
    /// </summary>
    public int cantObjects;
    /// <summary>
    /// El porcentaje de vida de la puerta a partir del cual generarmos el hero.
    /// </summary>
    public float hpPorcentToSpawnTower;
    /// <summary>
    /// Primera fase de momeno, inicializador.
    /// </summary>
    private int firstSpawnState = 0;
    /// <summary>
    /// estado actual
    /// </summary>
    public int currentState;
    /// <summary>
    /// Temporizador del cooldown para saber si deveriamos generar el Hero o no.
    /// </summary>
    private float timer;
    /// <summary>
    /// Referencia al objeto spawneado.
    /// </summary>
    private GameObject objectInst;
    /// <summary>
    /// Cooldown despues de morir el hero.
    /// </summary>
    public float cdAmount;
    /// <summary>
    /// Sendero del path que va a tener el Hero.
    /// </summary>
    public GameObject pathHeroe;
    /// <summary>
    /// referencia para decir si tenemos que spawnear o no.
    /// </summary>
    private int runTimeToSpawnState = 1;
    /// <summary>
    /// Estado para saber si el spawn esta creado o no.
    /// </summary>
    private int SpawnAndDestroyState = 2;

    /// <summary>
    /// Animator componet referencia a nuestro animator.
    /// </summary>
    Animator animatorComponent;
    /// <summary>
    /// Referencia al LevelState.
    /// </summary>
    LevelState levelState;

    /// <summary>
    /// Referencia a nuestro castillo
    /// </summary>
    CastleGate gate;

    /// <summary>
    /// Referenciamos la puerta con la que comprobaremos la vida minimo para spawnear la torre.
    /// </summary>
    void Start()
    {
        animatorComponent = GetComponent<Animator>();

        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
        // gate is read through levelState.castleDoor, so a missing castle door throws here.
        gate = levelState.castleDoor.GetComponent<CastleGate>();

        // The countdown starts full, used only by the respawn state.
        timer = timeToSpawn;
    }

    void LateUpdate()
    {
       
    }
    /// <summary>
    /// Comprueba el settup de estado en el que estamos ahora y gestiona si el nivel esta en pausa o no, y si las condiciones de win state se cumplen o no.
    /// </summary>
    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            if (animatorComponent != null)
            {
                if (!animatorComponent.enabled && !levelState.GetWinConditionState())
                {
                    animatorComponent.enabled = true;
                }
            }

            if (currentState == firstSpawnState)
            {
                // The gate == null test is reached only after gate has been used on the left.
                if ((levelState.castleDoor != null && gate.GetPorcentHp() <= hpPorcentToSpawnTower) || gate == null)
                {
                    SpawnAndDestroyObject();
                }
            }
            else if (currentState == SpawnAndDestroyState)
            {
                SpawnAndDestroyObject();
            }
            else if (currentState == runTimeToSpawnState && !levelState.GetWinConditionState())
            {
                TowerBuildingDelay();
            }
        } else
        {
            if (animatorComponent != null)
            {
                if (animatorComponent.enabled)
                {
                    animatorComponent.enabled = false;
                }
            }
        }
    }
    /// <summary>
    /// Función para mapear el valor del porcentaje de vida con respecto a la vida actual.
    /// </summary>
    /// <param name="value">Valor del porcentaje actual de vida.</param>
    /// <param name="inMin">valor mínimo de entrada.</param>
    /// <param name="inMax">valor máximo de entrada.</param>
    /// <param name="outMin">valor mínimo de salida.</param>
    /// <param name="outMax">valor máximo de salida.</param>
    /// <returns></returns>
    float Mapeo(float value, float inMin, float inMax, float outMin, float outMax)
    {
        return (value - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
    }

    
    /// <summary>
    /// Función que reastan el tiempo hasta spawnear el próximo heroe si hemos accedido al estado 1 (estado para respawnear).
    /// </summary>
    void TowerBuildingDelay()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        else
        {
            // When the countdown ends the next Update spawns the hero.
            currentState = SpawnAndDestroyState;
        }
    }

    /// <summary>
    /// Función que spawnea el heroe y destruye este objeto.
    /// </summary>
    public void SpawnAndDestroyObject()
    {
       // objectInst guards against a second hero only while this object lives; it is destroyed
       // right after.
       if (objectInst == null)
       {
            objectInst = Instantiate(objectToSpawn, positionSpawn.position, Quaternion.identity);
            // The spawned hero receives this spawner's patrol path.
            objectInst.GetComponent<HumanHero>().pathPatrol = pathHeroe;
       }
       Destroy(gameObject);
    }
}
