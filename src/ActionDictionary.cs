using System;
using System.Collections.Generic;

/// <summary>
/// アクション辞書クラス
/// </summary>
/// <typeparam name="T1">key型</typeparam>
/// <typeparam name="T2">value型</typeparam>
public class ActionDictionary<T1, T2> {
  public ActionDictionary() {
    dictionary = new Dictionary<T1, T2>();
  }

  private event Action<T1, T2> addEvent;
  private event Action<T1, T2> replaceEvent;
  private event Action<T1, T2> removeEvent;
  private Dictionary<T1, T2> dictionary;

  /// <summary>
  /// Diction配列操作
  /// </summary>
  /// <param name="key">参照したいValueのkeyを入れる</param>
  /// <returns>value</returns>
  public T2 this[T1 key] {
    get {
      return dictionary[key];
    }
    set {
      // Setting a missing key does nothing and does not add it. Setting an equal value fires no
      // replace event. A null current value is compared like any other value.
      if (dictionary.ContainsKey(key)) {
        if (!EqualityComparer<T2>.Default.Equals(dictionary[key], value)) {
          dictionary[key] = value;
          if (replaceEvent != null) {
            replaceEvent(key, value);
          }
        }
      }
    }
  }

  /// <summary>
  /// Keyが存在するかどうか
  /// </summary>
  /// <param name="key">キー</param>
  /// <returns>あったらtrue/なかったらfalse</returns>
  public bool ContainsKey(T1 key) {
    return dictionary.ContainsKey(key);
  }

  ~ActionDictionary() {
    DisposeAll();   //ここで全てのリソース,依存先を破棄
    dictionary.Clear();
  }

  /// <summary>
  /// 追加
  /// </summary>
  /// <param name="a">key</param>
  /// <param name="b">value</param>
  public void Add(T1 a, T2 b) {
    if (!dictionary.ContainsKey(a)) {
      dictionary.Add(a, b);
      if (addEvent != null) {
        addEvent(a, b);
      }
    }
  }

  /// <summary>
  /// 特定のデータを削除
  /// </summary>
  /// <param name="a">キー</param>
  public void Remove(T1 a) {
    if (dictionary.ContainsKey(a)) {
      // Unlike ActionList, the entry is removed before handlers run, and they get the old value.
      var setted = dictionary[a];
      dictionary.Remove(a);
      if (removeEvent != null) {
        removeEvent(a, setted);
      }
    }
  }

  /// <summary>
  /// 辞書のデータを全て削除
  /// </summary>
  public void RemoveAll() {
    var key = new T1[dictionary.Keys.Count];
    dictionary.Keys.CopyTo(key, 0);
    for (int i = 0; i < key.Length; i++) {
      Remove(key[i]);
    }
  }

  /// <summary>
  /// 追加したことが通知される依存先を登録
  /// </summary>
  /// <param name="func"> カスタムデリゲート型の関数の格納</param>
  public void ObserveAdd(Action<T1, T2> func) {
    if (func != null) {
      addEvent += func;
    }
  }

  /// <summary>
  /// 追加したことが通知される依存先を破棄
  /// </summary>
  /// <param name="func"> カスタムデリゲート型の関数の格納</param>
  public void DisposeAdd(Action<T1, T2> func) {
    if ((func != null) && (addEvent != null)) {
      addEvent -= func;
    }
  }

  /// <summary>
  /// 更新された事が通知される依存先を登録
  /// </summary>
  /// <param name="func"> カスタムデリゲート型の関数の格納</param>
  public void ObserveReplace(Action<T1, T2> func) {
    if (func != null) {
      replaceEvent += func;
    }
  }

  /// <summary>
  /// 更新された事が通知される依存先を破棄
  /// </summary>
  /// <param name="func"> カスタムデリゲート型の関数の格納</param>
  public void DisposeReplace(Action<T1, T2> func) {
    if ((func != null) && (replaceEvent != null)) {
      replaceEvent -= func;
    }
  }

  /// <summary>
  /// 削除されたことが通知される依存先を登録
  /// </summary>
  /// <param name="func">カスタムデリゲート型の関数の格納</param>
  public void ObserveRemove(Action<T1, T2> func) {
    if (func != null) {
      removeEvent += func;
    }
  }

  /// <summary>
  /// 削除されたことが通知される依存先を破棄
  /// </summary>
  /// <param name="func">カスタムデリゲート型の関数の格納</param>
  public void DisposeRemove(Action<T1, T2> func) {
    if ((func != null) && (removeEvent != null)) {
      removeEvent -= func;
    }
  }

  /// <summary>
  /// 登録している依存先を全て削除
  /// </summary>
  public void DisposeAll() {
    if (addEvent != null) {
      // GetInvocationList gives a snapshot, so removing handlers while looping over it is allowed.
      foreach (System.Delegate func in addEvent.GetInvocationList()) {
        DisposeAdd((Action<T1, T2>)func);
      }
    }
    if (replaceEvent != null) {
      foreach (System.Delegate func in replaceEvent.GetInvocationList()) {
        DisposeReplace((Action<T1, T2>)func);
      }
    }
    if (removeEvent != null) {
      foreach (System.Delegate func in removeEvent.GetInvocationList()) {
        DisposeRemove((Action<T1, T2>)func);
      }
    }
  }
}
