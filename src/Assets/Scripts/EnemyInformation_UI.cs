/*
 * Copies an EnemyInfo's name and description into two UI text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyInformation_UI : MonoBehaviour
{
    [SerializeField] private Text UIname;
    [SerializeField] private Text des;

    public void ShowInfo(EnemyInfo enemyInfo)
    {
        UIname.text = enemyInfo.name;
        des.text = enemyInfo.des;
    }
}
