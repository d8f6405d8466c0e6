/*
 * Debug panel for battles, shown and hidden with the Q key. Its public methods change GameData or
 * send EventManager events directly: adding items, raising stats and pools, setting health and
 * returning to the map's scene. Typed values are read with int.Parse.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheatManagerInBattle : MonoBehaviour
{
    [SerializeField] Transform panel;

    void LoadToMainScene()
    {
        // Picks the scene whose map matches the current map, defaulting to Main, and loads it with
        // slot -5, the same value the start menu passes for a new game.
        SceneControl.SceneName scnName = SceneControl.SceneName.Main;
        foreach (System.Collections.Generic.KeyValuePair<SceneControl.SceneName, Map> kv in StaticData.MapOfScene)
        {
            if (kv.Value == Singleton<GameManager>.Instance.GameData.CurrentMap)
            {
                scnName = kv.Key;
            }
        }
        Singleton<GameManager>.Instance.LoadScene(scnName, -5);
    }

    public void GetAllItems()
    {
        // Adds one of each food and medicine listed in the database.
        foreach(var kvp in DataBaseAccess.AllFood)
        {
            Singleton<GameManager>.Instance.GameData.GetItem(kvp.Key, 1, true);
        }

        foreach(var kvp in DataBaseAccess.AllMedis)
        {
            Singleton<GameManager>.Instance.GameData.GetItem(kvp.Key, 1, true);
        }
    }
    public void AddStrPoint()
    {
        EventManager.Instance.OnSendEvent("ChangeStrPointInBattle", 1);
    }

    public void Add10TiliNeili()
    {
        GameData gd =  Singleton<GameManager>.Instance.GameData;
        gd.ChangeMaxNeili(10);
        gd.ChangeNeili(10);
        EventManager.Instance.OnSendEvent("UseNeliInBattle", 0);

        gd.ChangeMaxTili(10);
        gd.ChangeTili(10);
        EventManager.Instance.OnSendEvent("UseTiliInBattle", 0);
    }

    public void GetStat()
    {
        InputField statIndexInput = transform.Find("Panel/GetStat/StatIndex").GetComponent<InputField>();
        // int.Parse throws on empty or non-numeric text; the number is cast to StatType unchecked,
        // so typing 2 selects the enum member with value 2.
        StatType stat = (StatType)int.Parse(statIndexInput.text);

        InputField amountInput = transform.Find("Panel/GetStat/Amount").GetComponent<InputField>();
        int amount = int.Parse(amountInput.text);

        EventManager.Instance.OnSendEvent("PlayerGettingStat", new StatArgs(stat, amount));
    }

    public void TunePlayerHealth()
    {
        InputField healthInput = transform.Find("Panel/PlayerHealth/HealthInput").GetComponent<InputField>();

        int health = int.Parse(healthInput.text);

        GameData gd = Singleton<GameManager>.Instance.GameData;

        // Health is set directly; the event then sends the new value with MaxHealth to the
        // player's health bar.
        gd.Health = health;

        EventManager.Instance.OnSendEvent("ChangeHealthBar", new HealthBarChangeArgs() { currentHealth = gd.Health, maxHealth = gd.MaxHealth, isPlayer = true});

    }

    // Start is called before the first frame update
    void Start()
    {
        // The panel starts hidden; each Q press in Update flips its active state.
        panel.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Q))
        {
            panel.gameObject.SetActive(!panel.gameObject.activeSelf);
        }
    }
}
