using UnityEngine;

[CreateAssetMenu(fileName = "TotalAndFound", menuName = "ScriptableObjects/Total and Found", order = 2)]
public class TotalAndFoundSO : ScriptableObject
{
   public int found = 0;
   public int total = 0;
}
