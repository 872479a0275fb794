/*
 * Wraps a List<T> that ignores duplicate adds and notifies subscribers when items are added or
 * removed. Add raises its event after inserting, while Remove raises its event before taking the
 * item out, so remove handlers still find it in the list. The finalizer unsubscribes every handler
 * and empties the list.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// アクションリストクラス
/// </summary>
/// <typeparam name="T">リストで使う要素の型</typeparam>
public class ActionList<T> {
  public ActionList() {
    list = new List<T>();
  }

  private event Action<T> addEvent;
  private event Action<T> removeEvent;
  private List<T> list;

  ~ActionList() {
    DestroyAllEvent();
    list.Clear();
  }
  //リストに追加
  public void Add(T a) {
    // Contains uses the default equality of T, so adding an equal item changes nothing and raises
    // no event.
    if (!list.Contains(a)) {
      list.Add(a);
      if (addEvent != null) {
        addEvent(a);
      }
    }
  }
  //リストから排除
  public void Remove(T a) {
    if (list.Contains(a)) {
      if (removeEvent != null) {
        removeEvent(a);
      }
      list.Remove(a);
    }
  }
  //リストのデータを全て削除
  public void RemoveAll() {
    // Removal works on a copied array because Remove changes the list while the loop runs.
    var rmList = list.ToArray();
    for (int i = 0; i < rmList.Length; i++) {
      Remove(rmList[i]);
    }
  }
  //リストに追加する事が通知される関数を登録
  public void EntryAddEvent(Action<T> func) {
    if (func != null) {
      addEvent += func;
    }
  }
  //リストに追加する事が通知される関数を破棄
  public void DestroyAddEvent(Action<T> func) {
    if ((func != null) && (addEvent != null)) {
      addEvent -= func;
    }
  }
  //リストから取りのぞかれる事が通知される関数を登録
  public void EntryRemoveEvent(Action<T> func) {
    if (func != null) {
      removeEvent += func;
    }
  }
  //リストから取りのぞかれる事が通知される関数を破棄
  public void DestroyRemoveEvent(Action<T> func) {
    if ((func != null) && (removeEvent != null)) {
      removeEvent -= func;
    }
  }
  //登録している依存先を全て削除
  public void DestroyAllEvent() {
    if (addEvent != null) {
      foreach (Action<T> func in addEvent.GetInvocationList()) {
        DestroyAddEvent(func);
      }
    }
    if (removeEvent != null) {
      foreach (Action<T> func in removeEvent.GetInvocationList()) {
        DestroyRemoveEvent(func);
      }
    }
  }
}
