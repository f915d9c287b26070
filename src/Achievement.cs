/*
 * Serializable record for one achievement: currentAmount counts progress toward the target in
 * scoreAmount, and completed marks that the target was reached.
 */
using UnityEngine;

[System.Serializable]
public class Achievement
{
    public int id;
    public string name;
    public string description;

    public int scoreAmount;
    public int currentAmount;
    public bool completed;
    public bool doItInSingleGo;
    public int rewardValue;

    /// <summary>
    /// Copies each argument into its field: amount becomes scoreAmount, current becomes
    /// currentAmount, comp becomes completed.
    /// </summary>
    public Achievement( int id, string name, string desc, int amount, int current, bool comp, bool singleGo , int reward)
    {
        this.id = id;
        this.name = name;
        this.description = desc;
        this.scoreAmount = amount;
        this.currentAmount = current;
        this.completed = comp;
        this.doItInSingleGo = singleGo;
        this.rewardValue = reward;
    }
}
