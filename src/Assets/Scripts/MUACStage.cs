/*
 * Collects the asset names of every MUACStageAsset loaded from the Resources folder "stage"; the
 * list is empty when none are found.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MUACStage {
  public static List<string> GetStageList()
  {
    var stageList = new List<string>();
    var stages = Resources.LoadAll<MUACStageAsset>("stage");
    foreach (var name in stages) {
      stageList.Add(name.name);
    }
    return stageList;
  }
}
