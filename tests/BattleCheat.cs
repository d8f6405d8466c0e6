/*
 * Builds the Battle scene's optional cheat panel: a CheatManagerInBattle whose panel field points
 * at Cheat/Panel, three input fields, and five buttons whose clicks call the manager's methods.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

// The Battle scene's optional cheat panel (CheatManagerInBattle), with its buttons wired as in the inspector.
public static partial class Scenes
{
    public static void AddBattleCheat()
    {
        var cheat = Add<CheatManagerInBattle>("Cheat");
        Set(cheat, "panel", Make("Cheat/Panel").transform);
        // BattleTests fills in StatIndex, Amount and HealthInput before clicking Get and Set.
        foreach (var p in new[] { "GetStat/StatIndex", "GetStat/Amount", "PlayerHealth/HealthInput" }) Make("Cheat/Panel/" + p, typeof(InputField));
        // Each button gets an Image and a Button, with the manager method added as its click
        // listener, so clicking that path in a test runs the method.
        void Wire(string path, UnityEngine.Events.UnityAction act) => Make("Cheat/Panel/" + path, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(act);
        Wire("Items", cheat.GetAllItems);
        Wire("StrPoint", cheat.AddStrPoint);
        Wire("TiliNeili", cheat.Add10TiliNeili);
        Wire("GetStat/Get", cheat.GetStat);
        Wire("PlayerHealth/Set", cheat.TunePlayerHealth);
    }
}
