/*
 * Activates only the candy sprite at a 1-based count, so 2 turns on candiesSprites[1]; zero or
 * less shows none.
 */
using UnityEngine;

public class ShowCandiesLvl : MonoBehaviour
{
    public GameObject[] candiesSprites;

    void Start()
    {

    }

    void Update()
    {

    }

    public void EnableSpriteCandies(int aSprite)
    {
        if (aSprite > 0)
        {
            candiesSprites[aSprite - 1].SetActive(true);
        }

    }
}
