/*
 * Builds the awards scene under one root object and wires its Awards controller to an inventory
 * list of built items, a score-detail dialog whose panel starts hidden, two texts and the buttons.
 * ListItem also builds the rows of the pantry's inventory dialog, which fills its list the same
 * way.
 */
using UnityEngine;
using jargon.stirfried;
using jargon.stirfried.application;
using static Play.Build;

namespace Play
{
  /// <summary>The awards list, four items a page.</summary>
  static class AwardsScene
  {
    public static void Build()
    {
      var scene = Obj("Scene", null);
      var awards = scene.AddComponent<Awards>();
      awards.list = Add<InventoryList>("list", scene);
      // The count comes from the items array InventoryList holds once added; items are named
      // item1, item2 and so on.
      for (int i = 0; i < awards.list.items.Length; i++)
        awards.list.items[i] = ListItem("item" + (i + 1), awards.list.gameObject);
      awards.todoView = Dialog<ScoreDetailView>("todoView", scene);
      awards.todoView.ratingsDetail = Text("ratingsDetail", awards.todoView.DUI);
      awards.todoView.ratingsDetailHeader = Text("ratingsDetailHeader", awards.todoView.DUI);
      awards.completed = Text("completed", scene);
      awards.nextButton = Button("AwardsNext", scene);
      Button("AwardsBack", scene);
    }

    public static ListItem ListItem(string name, GameObject parent)
    {
      var item = Add<ListItem>(name, parent);
      item.avatar = Add<ListItemAvatar>("avatar", item.gameObject);
      item.title = Add<ListItemTitle>("title", item.gameObject);
      item.title.gameObject.AddComponent<TextMesh>();
      item.quant = Add<ListItemQuant>("quant", item.gameObject);
      item.quant.gameObject.AddComponent<TextMesh>();
      return item;
    }
  }
}
