using UnityEngine;
using UnityEngine.UI;

public class TextTimeHpSpawn : MonoBehaviour
{
    public GameObject remainingHpToSpawn;
    TextTimeHpSpawn toSpawn;
    // Start is called before the first frame update
    void Start()
    {
        // Shows the castle-gate HP percentage at which the TowerSpawn on this same object builds
        // its tower.
        remainingHpToSpawn.GetComponent<Text>().text = GetComponent<TowerSpawn>().hpPorcentToSpawnTower.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
