using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Health bar drawn over the parent Enemy; hidden at full hp and shown once hp drops below the
/// maximum.
/// </summary>
public class HpBar : MonoBehaviour
{
    /// <summary>
    /// Referencia a la UI que muesta la salud.
    /// </summary>
    public GameObject progressBarGreen;
    /// <summary>
    /// Referencia a la UI que muesta el fondo de la salud.
    /// </summary>
    public GameObject progressBarRed;
    /// <summary>
    /// Referencia al componente que contiene la vida y la vida maxima del enemigo.
    /// </summary>
    Enemy componentEnemy;
    /// <summary>
    /// Referencia al LevelState.
    /// </summary>
    LevelState levelState;

    /// <summary>
    /// Inicializa los componentes y referencias.
    /// </summary>
    void Awake()
    {
        componentEnemy = GetComponentInParent<Enemy>();
    }
     
    /// <summary>
    /// Inicia la referencia del estado del nivel.
    /// </summary>
    void Start()
    {
        levelState = GameObject.Find("LevelState").GetComponent<LevelState>();
    }

    /// <summary>
    /// Recoge los datos de vida y vida maxima de los enemigo para mostrarlos en la UI. Al recoger los cambios imprime en la pantalla la vida.
    /// </summary>
    void Update()
    {
        if (levelState != null && !levelState.gamePaused)
        {
            // Exact float comparison: the bars reappear as soon as hp differs from max by any
            // amount.
            if (componentEnemy.hp == componentEnemy.GetHpMax())
            {
                if (progressBarGreen.activeInHierarchy)
                {
                    progressBarGreen.SetActive(false);
                    progressBarRed.SetActive(false);
                }
            } else
            {
                if (progressBarGreen.activeInHierarchy == false)
                {
                    progressBarGreen.SetActive(true);
                    progressBarRed.SetActive(true);
                }
            }

            // hp maps linearly to a fill of 0..1, e.g. 30 of 120 hp gives 0.25.
            progressBarGreen.GetComponent<Image>().fillAmount = Mapeo(componentEnemy.hp, 0.0f, componentEnemy.GetHpMax(), 0.0f, 1.0f);
        }
    }

    /// <summary>
    /// Mapea el rango de la vida del enemigo para mostrarlo en la UI.
    /// </summary>
    /// <param name="value">Valor de la vida del enemigo.</param>
    /// <param name="inMin">Valor minimo de entrada.</param>
    /// <param name="inMax">Valor maximo de entrada.</param>
    /// <param name="outMin">Valor minimo de salida.</param>
    /// <param name="outMax">Valor maximo de salida.</param>
    /// <returns>Retorna el valor mapeado.</returns>
    float Mapeo(float value, float inMin, float inMax, float outMin, float outMax)
    {
        // inMax equal to inMin divides by zero.
        return (value - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;

    }

}
