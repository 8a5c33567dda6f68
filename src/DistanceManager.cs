using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the sprite apart from the near objects of its own kind: when another object is closer than a certain distance
/// and is in the same state, the sprite moves away with a transition speed, so that the characters do not stay on top of each other.
/// </summary>
public class DistanceManager : MonoBehaviour
{
    //Serialized fields
    public List<GameObject> nearObjects;

    //Private
    private float distance = 12f;
    private float transitionSpeed = 8f;

	private void Start() {}

	void Update()
	{
        // Purges destroyed or dying objects before any distance math so that dereferences below do
        // not hit them.
        UpdateNearObjectsList(); //first we look that the elements of the list exist and if there is any
        //that does not, remove it from the list

        if (nearObjects.Count > 0)//The list of objects near us since it is greater than 0 is cared by checking the
        //distance if the character gets closer to us so that this can transition to separate us from him
        {
            for (int i = 0; i < nearObjects.Count; i++)
            {
                if (nearObjects[i] != null)
                {
                    float d = Vector3.Distance(nearObjects[i].transform.position, transform.position);

                    //we verify that both objects are goblins that are visible
                    //and have the same state and animation state
                    if (distance > d && (GetComponent<Goblin>()) &&
                        nearObjects[i].GetComponent<SpriteRenderer>().enabled &&
                        GetComponent<SpriteRenderer>().enabled && nearObjects[i].GetComponent<Goblin>() &&
                        nearObjects[i].GetComponent<Goblin>().currentState ==
                        GetComponent<Goblin>().currentState
                        && nearObjects[i].GetComponent<Goblin>().animationState == GetComponent<Goblin>().animationState)
                    {
                    Vector3 direction = nearObjects[i].transform.position - transform.position;

                    direction = direction.normalized;
                    // d - distance is negative, so the offset points away from the neighbour.
                    // Example: with d 4 and distance 12, the target is 8 units away from it.
                    direction *= d - distance;
                    // The lerp moves only a fraction of the way each frame, about 8 times
                    // deltaTime, which gives a smooth push apart.
                    transform.position = Vector3.Lerp(transform.position,
                    transform.position + direction, Time.deltaTime * transitionSpeed);
                    }
					// Warriors hold this component on a child, so the parent transform is moved
					// and the child keeps its place inside it.
					if (distance > d && GetComponentInParent<HumanWarrior>())
					{
							//the same for the warriors, which move their parent object
							if ((nearObjects[i].GetComponent<HumanWarrior>() &&
								   nearObjects[i].GetComponent<HumanWarrior>().currentState ==
									GetComponentInParent<HumanWarrior>().currentState)
								   && nearObjects[i].GetComponent<HumanWarrior>().animationState ==
									GetComponentInParent<HumanWarrior>().animationState)
							{
								Vector3 direction = nearObjects[i].transform.position - transform.parent.position;

								direction = direction.normalized;
								direction *= d - distance;
								transform.parent.position = Vector3.Lerp(transform.parent.position,
								transform.parent.position + direction, Time.deltaTime * transitionSpeed);
							}
					}
                }
            }
        }
    }

    /// <summary>
    /// Check the object in the scene to be added to the list
    /// </summary>
    /// <param name="aObject">The object to go check</param>
    /// <returns></returns>
    public bool IsInList(GameObject aObject)
	{
		for (int i = 0; i < nearObjects.Count; i++)
		{
            // Throws if an entry in the list is null; callers use it after UpdateNearObjectsList
            // has purged the list.
            if (aObject.gameObject == nearObjects[i].gameObject)
            {
                return true;
            }
		}
        return false;
	}
    
    /// <summary>
    /// Update the verification of the list that contains the objects and if they are null, that is to say that they do not exist in the scene or have been destroyed, therefore they are no longer
    /// necessary and remove from the list and also to the situation that an object is in die state is removed
    /// </summary>
    private void UpdateNearObjectsList()
    {
        // Walking back from the end, a removal shifts no entry still to be checked, so the list
        // is clean in one pass.
        for (int i = nearObjects.Count - 1; i >= 0; i--)
        {
            if (nearObjects[i] == null || nearObjects[i].tag == "Die")
            {
                nearObjects.Remove(nearObjects[i]);
            }
        }        
    }
    
    /// <summary>
    /// In this method it is worth adding that the objects must have the same components or the same animator file to avoid errors in the share with another element that is not the same breed.
    /// </summary>
	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.tag == "Player")
		{
			// The check looks at the other object's list for this one, not at this list, so it
			// avoids a mutual pairing; the other object must have a DistanceManager or this
			// throws.
			if (!collision.GetComponent<DistanceManager>().IsInList(this.gameObject))
			{
				//the object is added and saved together with the character in the list
				nearObjects.Add(collision.gameObject);
			}
		}
        if (collision.name == "StopGoblinMove")
        {
            if (collision.GetComponentInParent<HumanWarrior>())
            {

                if (!collision.GetComponent<DistanceManager>().IsInList(this.gameObject))
                {
                	//the warrior that owns the collider is added to the list
                    nearObjects.Add(collision.transform.parent.gameObject);
                }
            }            
        }

	}

    /// <summary>
    /// When the other object leaves the trigger and it is in the list, it is removed from the list
    /// because it is no longer near.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collision)
	{
        if (collision.tag == "Player" && IsInList(collision.gameObject))
		{
			nearObjects.Remove(collision.gameObject);
		}
        // Removes the parent, mirroring the add in OnTriggerEnter2D.
        if (collision.name == "StopGoblinMove" && collision.GetComponentInParent<HumanWarrior>() && IsInList(collision.transform.parent.gameObject))
        {
            nearObjects.Remove(collision.transform.parent.gameObject);
        }
    }
}
