/*
 * Loads upgrade texts from an XML TextAsset once in Awake and serves them by index. Each
 * UpgradeList/Who element becomes one InfoUpgradesXML holding UpgradesXMLClass entries of who,
 * description and effect strings. getNameText picks a group and makes it current;
 * getDescriptionText and getEffectText then index entries of that current group.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// One group of upgrade entries; getListDialogues and listDialoguesInEvent return the same live
/// list, so changes through either are seen by both.
/// </summary>
public class InfoUpgradesXML
{
    public List<UpgradesXMLClass> UpgradesList = new List<UpgradesXMLClass>();

    /// <summary>
    /// Replaces the list with a new empty one; lists handed out earlier keep their old entries.
    /// </summary>
    public void CreateEvent()
    {
        UpgradesList = new List<UpgradesXMLClass>();
    }

    public List<UpgradesXMLClass> getListDialogues()
    {
        return UpgradesList;
    }

    public int Count()
    {
        return UpgradesList.Count;
    }

    public void AddDialogue(UpgradesXMLClass aUpgradesClass)
    {
        UpgradesList.Add(aUpgradesClass);
    }

    public List<UpgradesXMLClass> listDialoguesInEvent()
    {
        return UpgradesList;
    }

    public UpgradesXMLClass GetDialogue(int aIndex)
    {
        return UpgradesList[aIndex];
    }
}

public class UpgradesXML : MonoBehaviour
{

    // XML Raw file
    public TextAsset xmlRawFile;
    /// <summary>
    /// One group per Who element in document order, so a group's index is its position among those
    /// elements.
    /// </summary>
    private List<InfoUpgradesXML> eventList = new List<InfoUpgradesXML>();
    private InfoUpgradesXML currentEvent;
    private List<UpgradesXMLClass> dListInCurrentEvent;
    private string data;

    void Awake()
    {
        data = xmlRawFile.text;
        parseXmlToEvents(data);
    }

    /// <summary>
    /// Makes group aIndex current and returns the who text of its first entry; an index past the
    /// end or a group with no entries throws.
    /// </summary>
    public string getNameText(int aIndex)
    {
        StartEvent(aIndex);
        dListInCurrentEvent = currentEvent.getListDialogues();

        return dListInCurrentEvent[0].who;
    }
    /// <summary>
    /// Uses the group chosen by the last getNameText call and treats aIndex as an entry index
    /// within it; before any getNameText call currentEvent is null.
    /// </summary>
    public string getDescriptionText(int aIndex)
    {

        dListInCurrentEvent = currentEvent.getListDialogues();

        return dListInCurrentEvent[aIndex].description;
    }
    
    public string getEffectText(int aIndex)
    {

        dListInCurrentEvent = currentEvent.getListDialogues();

        return dListInCurrentEvent[aIndex].effect;
    }

    /// <summary>
    /// Expected nesting is Who, then a child, then a grandchild whose first three child nodes give
    /// who, description and effect by position; a grandchild with fewer than three children throws.
    /// Every grandchild of a Who element adds one entry to that Who's group.
    /// </summary>
    private void parseXmlToEvents(string xmlData)
    {
        
        // Create an XML document object
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(new StringReader(xmlData));

        // Select the Row Nodes from the XML document
        string myPath = @"//UpgradeList/Who";
        // The leading // matches UpgradeList elements at any depth, and each of their Who children
        // becomes a group.
        XmlNodeList rowNodes = xmlDoc.SelectNodes(myPath);

        // For each event in the XML file
        for (int i = 0; i < rowNodes.Count; i++)
        {
            InfoUpgradesXML aEventInfo = new InfoUpgradesXML();
            
            // For each dialogue in the xml file get this information's
            for (int j = 0; j < rowNodes.Item(i).ChildNodes.Count; j++)
            {
                for (int k = 0; k < rowNodes.Item(i).ChildNodes.Item(j).ChildNodes.Count; k++)
                {
                   
                    string who = rowNodes.Item(i).ChildNodes.Item(j).ChildNodes.Item(k).ChildNodes[0].InnerText;
                    string description = rowNodes.Item(i).ChildNodes.Item(j).ChildNodes.Item(k).ChildNodes[1].InnerText;
                    string effect = rowNodes.Item(i).ChildNodes.Item(j).ChildNodes.Item(k).ChildNodes[2].InnerText;

                    UpgradesXMLClass aUpgradeResult = new UpgradesXMLClass(who, description, effect);

               
                        aEventInfo.AddDialogue(aUpgradeResult);
                  

                }
            }


            eventList.Add(aEventInfo);
        }
    }


    internal void StartEvent(int aEventIndex)
    {
        currentEvent = GetEventInList(aEventIndex);
    }



    /// <summary>
    /// Returns null only when no groups were parsed; otherwise an out-of-range id throws from the
    /// list indexer.
    /// </summary>
    public InfoUpgradesXML GetEventInList(int aIdEvent)
    {
        if (eventList != null && eventList.Count > 0)
        {
            return eventList[aIdEvent];
        }

        return null;
    }
}


public class UpgradesXMLClass
{
    public string who;
    public string description;
    public string effect;

    public UpgradesXMLClass(string aWho, string aDescription, string aEffect)
    {
        who = aWho;
        description = aDescription;
        effect = aEffect;
    }

    /// <summary>
    /// Debug text of the three fields, ending with two newlines.
    /// </summary>
    public override string ToString()

    {
        return " who : " + who + "description : " + description + " effect : " + effect + "\n\n";
    }
}
