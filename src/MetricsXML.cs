/*
 * Keeps a running XML log of play sessions in Metrics.xml under the persistent data path. On
 * Start, MetricsXML creates the file if it is missing. It writes an empty GamePlay root, then a
 * first Row whose elements hold their own names as text, which acts as a column header. Each later
 * AddMetricsXML call reads the session values from the EventManager object and turns them into
 * strings through a MetricClass. It then appends one more Row with the same sixteen elements in
 * the same order and saves; rows are only appended, never read back or removed here.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using UnityEngine;

/// <summary>
/// String holder for one session's values: each setter stores its argument and the matching getter
/// returns it unchanged, except SetWin and SetLoose, which convert a bool. Fields start null, so a
/// getter called before its setter yields null, and XElement then writes that element empty.
/// </summary>
public class MetricClass : MonoBehaviour
{
    private string level;
    /// <summary>
    /// Minutes and seconds joined by a single space, as built in AddMetricsXML.
    /// </summary>
    private string timeLapse;

    /// <summary>
    /// Remaining hit points of the gate and of the player, already converted to text by the caller.
    /// </summary>
    private string doorHp;
    private string playerHp;
    /// <summary>
    /// Starting and ending beer amounts, copied from EventManager's cervezainicial and
    /// CervezaActual.
    /// </summary>
    private string totalBeer;
    private string finalBeer;

    private string beerForTowers;
    private string beerForTaberns;

    /// <summary>
    /// Counts copied from EventManager's matching Invocados fields, one string per kind.
    /// </summary>
    private string looters;
    private string shielders;
    private string vultures;
    private string harassers;
    private string riders;
    private string coopers;

    /// <summary>
    /// Both flags are set independently, so nothing here forces exactly one of them to be true.
    /// </summary>
    private string win;
    private string loose;

    public void SetLevel(string aLevel)
    {
        level = aLevel;
    }

    public void SetTimeLapse(string aTimeLapse)
    {
        timeLapse = aTimeLapse;
    }

    public void SetDoorHp(string aDoorHp)
    {
        doorHp = aDoorHp;
    }

    public void SetPlayerHp(string aPlayerHp)
    {
        playerHp = aPlayerHp;
    }

    public void SetTotalBeer(string aTotalBeer)
    {
        totalBeer = aTotalBeer;
    }

    public void SetFinalBeer(string aFinalBeer)
    {
        finalBeer = aFinalBeer;
    }

    public void SetBeerForTowers(string aBeerForTowers)
    {
        beerForTowers = aBeerForTowers;
    }

    public void SetBeerForTaberns(string aBeerForTaberns)
    {
        beerForTaberns = aBeerForTaberns;
    }

    public void SetLooter(string aLooters)
    {
        looters = aLooters;
    }

    public void SetShielders(string aShielders)
    {
        shielders = aShielders;
    }

    public void SetVultures(string aVultures)
    {
        vultures = aVultures;
    }

    public void SetHarassers(string aHarassers)
    {
        harassers = aHarassers;
    }

    public void SetRiders(string aRiders)
    {
        riders = aRiders;
    }

    public void SetCoopers(string aCoopers)
    {
        coopers = aCoopers;
    }

    /// <summary>
    /// bool.ToString gives "True" or "False", so the XML carries those exact capitalised strings.
    /// </summary>
    public void SetWin(bool aWinCondition)
    {
        win = aWinCondition.ToString();
    }

    public void SetLoose(bool aLooseCondition)
    {
        loose = aLooseCondition.ToString();
    }

    public string GetLevel()
    {
        return level;
    }

    public string GetTimeLapse()
    {
        return timeLapse;
    }

    public string GetDoorHp()
    {
        return doorHp;
    }

    public string GetPlayerHp()
    {
        return playerHp;
    }

    public string GetTotalBeer()
    {
        return totalBeer;
    }

    public string GetFinalBeer()
    {
        return finalBeer;
    }

    public string GetBeerForTowers()
    {
        return beerForTowers;
    }

    public string GetBeerForTaberns()
    {
        return beerForTaberns;
    }

    public string GetLooter()
    {
        return looters;
    }

    public string GetShielders()
    {
        return shielders;
    }

    public string GetVultures()
    {
        return vultures;
    }

    public string GetHarassers()
    {
        return harassers;
    }

    public string GetRiders()
    {
        return riders;
    }

    public string GetCoopers()
    {
        return coopers;
    }

    public string GetWin()
    {
        return win;
    }

    public string GetLoose()
    {
        return loose;
    }
}

public class MetricsXML : MonoBehaviour {

    public TextAsset xmlRawFile;

    /// <summary>
    /// Set in Start and used only by the final save in AddMetricsXML, while the loads build the
    /// same path inline, so AddMetricsXML depends on Start having run first.
    /// </summary>
    private string xmlFilePath;
    /// <summary>
    /// Looked up again on every AddMetricsXML call rather than cached at Start.
    /// </summary>
    private EventManager eventManager;
 
    // Use this for initialization
    void Start () {
        
         // persistentDataPath is the per-platform writable folder Unity keeps between runs, so the
         // log survives restarts.
         xmlFilePath = Application.persistentDataPath + "/Metrics.xml";

        // Only a missing file triggers creation, so an existing log and its header row are left as
        // they are.
        if (!File.Exists(Application.persistentDataPath + "/Metrics.xml"))
        {
            CrearXML();
        }

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Appends one Row for the current session. If no object named EventManager is in the scene,
    /// the method returns without touching the file.
    /// </summary>
    public void AddMetricsXML()
    {
        if(GameObject.Find("EventManager"))
        {
            eventManager = GameObject.Find("EventManager").GetComponent<EventManager>();


            // Collects every value as text first; the Row built below reads them back through the
            // getters.
            MetricClass listaMetricas = new MetricClass();

            listaMetricas.SetLevel(eventManager.LevelNow);
            listaMetricas.SetWin(eventManager.WinCondition);
            listaMetricas.SetLoose(eventManager.LooseCondition);
            // Minutes and seconds are joined with a space, e.g. 3 and 7 give "3 7", so this field
            // is not a single number.
            listaMetricas.SetTimeLapse(eventManager.PlayTimeMin + " " + eventManager.PlayTimeSeg);
            listaMetricas.SetDoorHp(eventManager.hpDoor.ToString());
            listaMetricas.SetPlayerHp(eventManager.PlayerHP.ToString());
            listaMetricas.SetTotalBeer(eventManager.cervezainicial.ToString());
            listaMetricas.SetFinalBeer(eventManager.CervezaActual.ToString());
            listaMetricas.SetBeerForTowers(eventManager.cervezaDeTorres.ToString());
            listaMetricas.SetBeerForTaberns(eventManager.cervezaDeTabernas.ToString());
            listaMetricas.SetLooter(eventManager.LootersInvocados.ToString());
            listaMetricas.SetShielders(eventManager.ShieldersInvocados.ToString());
            listaMetricas.SetVultures(eventManager.VulturesInvocados.ToString());
            listaMetricas.SetHarassers(eventManager.HarasserInvocados.ToString());
            listaMetricas.SetRiders(eventManager.RidersInvocados.ToString());
            listaMetricas.SetCoopers(eventManager.CoopersInvocados.ToString());


            // Reloads the whole file on each call, so earlier rows, including the header row, are
            // kept and the new Row goes after them.
            XDocument doc = XDocument.Load(Application.persistentDataPath + "/Metrics.xml");

            // Rows go under the GamePlay root that CrearXML writes.
            XElement raiz = doc.Element("GamePlay");

            // Element names and order must match the header row built in AddFirstXML so each
            // column lines up; a new metric has to be added in both places.
            raiz.Add(//los parametros que van en add es un XNode

                new XElement("Row", //nodo

                    new XElement("Nivel", listaMetricas.GetLevel()),

                    new XElement("Win", listaMetricas.GetWin()),

                    new XElement("Loose", listaMetricas.GetLoose()),

                    new XElement("LapseTime", listaMetricas.GetTimeLapse()),

                    new XElement("GateHp", listaMetricas.GetDoorHp()),

                    new XElement("PlayerHp", listaMetricas.GetPlayerHp()),

                    new XElement("TotalBeer", listaMetricas.GetTotalBeer()),

                    new XElement("EndBeer", listaMetricas.GetFinalBeer()),

                    new XElement("BeerForTowers", listaMetricas.GetBeerForTowers()),

                    new XElement("BeerForTaberns", listaMetricas.GetBeerForTaberns()),

                    new XElement("Looters", listaMetricas.GetLooter()),

                    new XElement("Shielders", listaMetricas.GetShielders()),

                    new XElement("Vultures", listaMetricas.GetVultures()),

                    new XElement("Harassers", listaMetricas.GetHarassers()),

                    new XElement("Riders", listaMetricas.GetRiders()),

                    new XElement("Coopers", listaMetricas.GetCoopers())

                )
            );

            // Overwrites the file with the loaded content plus the new Row.
            doc.Save(xmlFilePath);
        }

    }

    /// <summary>
    /// Appends the header Row, where each element holds its own name as text, e.g. a Nivel element
    /// containing "Nivel". It needs the file to exist already with a root element, and each call
    /// adds another header, so it is meant to run once right after CrearXML writes the empty root.
    /// </summary>
    public void AddFirstXML()
    {
        XmlDocument xmlFile;
        xmlFile = new XmlDocument();
        // With no resolver, Load does not fetch external DTDs or entities referenced by the file.
        xmlFile.XmlResolver = null;
        xmlFile.Load(Application.persistentDataPath + "/Metrics.xml");
        //obtiene el nodo raiz del xml
        XmlNode root = xmlFile.DocumentElement;
        //Crea un nodo y lo asigna a la raiz del xml
        XmlElement nodoRow = xmlFile.CreateElement("Row");
        // The Row is attached before its children are created; XmlDocument nodes stay live, so
        // children appended afterwards still end up in the saved file.
        root.AppendChild(nodoRow);

        XmlElement nodoNivelS = xmlFile.CreateElement("Nivel"); // crea un nodo de elemento NivelS
        nodoNivelS.InnerText = "Nivel";
        nodoRow.AppendChild(nodoNivelS);

        XmlElement nodoWin = xmlFile.CreateElement("Win"); // crea un nodo de elemento WinS
        nodoWin.InnerText = "Win";
        nodoRow.AppendChild(nodoWin);

        XmlElement nodoLoose = xmlFile.CreateElement("Loose"); // crea un nodo de elemento LooseS
        nodoLoose.InnerText = "Loose";
        nodoRow.AppendChild(nodoLoose);

        XmlElement nodoTimeLapse = xmlFile.CreateElement("LapseTime"); // crea un nodo de elemento TimeLapseS
        nodoTimeLapse.InnerText = "LapseTime";
        nodoRow.AppendChild(nodoTimeLapse);

        XmlElement nodoDoorHp = xmlFile.CreateElement("GateHp"); // crea un nodo de elemento DoorHPS
        nodoDoorHp.InnerText = "GateHp";
        nodoRow.AppendChild(nodoDoorHp);

        XmlElement nodoPlayerHp = xmlFile.CreateElement("PlayerHp"); // crea un nodo de elemento PlayerHpS
        nodoPlayerHp.InnerText = "PlayerHp";
        nodoRow.AppendChild(nodoPlayerHp);

        XmlElement nodoTotalBeer = xmlFile.CreateElement("TotalBeer"); // crea un nodo de elemento TotalBeerS
        nodoTotalBeer.InnerText = "TotalBeer";
        nodoRow.AppendChild(nodoTotalBeer);

        XmlElement nodoEndBeer = xmlFile.CreateElement("EndBeer"); // crea un nodo de elemento EndBeerS
        nodoEndBeer.InnerText = "EndBeer";
        nodoRow.AppendChild(nodoEndBeer);

        XmlElement nodoBeerForTowers = xmlFile.CreateElement("BeerForTowers"); // crea un nodo de elemento BeerForTowersS
        nodoBeerForTowers.InnerText = "BeerForTowers";
        nodoRow.AppendChild(nodoBeerForTowers);

        XmlElement nodoBeerForTaberns = xmlFile.CreateElement("BeerForTaberns"); // crea un nodo de elemento BeerForTabernsS
        nodoBeerForTaberns.InnerText = "BeerForTaberns";
        nodoRow.AppendChild(nodoBeerForTaberns);

        XmlElement nodoLooters = xmlFile.CreateElement("Looters"); // crea un nodo de elemento LootersS
        nodoLooters.InnerText = "Looters";
        nodoRow.AppendChild(nodoLooters);

        XmlElement nodoShielders = xmlFile.CreateElement("Shielders"); // crea un nodo de elemento ShieldersS
        nodoShielders.InnerText = "Shielders";
        nodoRow.AppendChild(nodoShielders);

        XmlElement nodoVultures = xmlFile.CreateElement("Vultures"); // crea un nodo de elemento VulturesS
        nodoVultures.InnerText = "Vultures";
        nodoRow.AppendChild(nodoVultures);

        XmlElement nodoHarassers = xmlFile.CreateElement("Harassers"); // crea un nodo de elemento HarassersS
        nodoHarassers.InnerText = "Harassers";
        nodoRow.AppendChild(nodoHarassers);

        XmlElement nodoRiders = xmlFile.CreateElement("Riders"); // crea un nodo de elemento RidersS
        nodoRiders.InnerText = "Riders";
        nodoRow.AppendChild(nodoRiders);

        XmlElement nodoCoopers = xmlFile.CreateElement("Coopers"); // crea un nodo de elemento CoopersS
        nodoCoopers.InnerText = "Coopers";
        nodoRow.AppendChild(nodoCoopers);

        // Saving to the same path replaces the file with the root plus the new header row.
        xmlFile.Save(Application.persistentDataPath + "/Metrics.xml");


    }

    /// <summary>
    /// Writes a file holding only an empty GamePlay root, then adds the header row. The existence
    /// check repeats the one in Start, but AddFirstXML runs whether or not the file was just
    /// created, so calling this on an existing log adds another header row.
    /// </summary>
    protected void CrearXML()
    {
        if (!File.Exists(Application.persistentDataPath + "/Metrics.xml"))
        {

            // XmlTextWriter creates or overwrites the file at this path, encoded as UTF-8;
            // WriteStartDocument adds the XML declaration.
            XmlTextWriter xmlTW = new XmlTextWriter(Application.persistentDataPath + "/Metrics.xml", Encoding.UTF8);
            xmlTW.Formatting = System.Xml.Formatting.Indented;
            //Escribimos el comienzo del documento
            xmlTW.WriteStartDocument();
            //Escribimos el comienzo de un elemento MAIN
            xmlTW.WriteStartElement("GamePlay");
            //Finalizamos la escritura del elemento MAIN
            xmlTW.WriteEndElement();
            //Finalizamos la escritura del documento
            xmlTW.WriteEndDocument();
            //Escribimos y Cerramos el arhivo
            xmlTW.Flush();
            // Close has to happen before AddFirstXML, since that method loads this same file and
            // needs the complete root on disk.
            xmlTW.Close();
        }
        AddFirstXML();

    }

}
