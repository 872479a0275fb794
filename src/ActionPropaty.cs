using System;

/// <summary>
/// アクションプロパティのクラス
/// 変数がVauleの値を書き換えた際に関数を実行できる
/// </summary>
/// <typeparam name="T">型</typeparam>
public class ActionPropaty<T> where T : IComparable {
  /// <summary>
  /// 値
  /// </summary>
  private T val;
  private event Action<T> Action;

  public ActionPropaty(T value) {
    val = value;
  }

  public ActionPropaty() {
  }

  /// <summary>
  /// 外から参照する用
  /// </summary>
  public T Value {
    get {
      return val;
    }
    set {
      // Handlers run only when CompareTo reports a change. With the parameterless constructor and
      // a reference type, val is null and this line throws.
      if (val.CompareTo(value) != 0) {
        FourceExec(value);
      }
    }
  }

  /// <summary>
  /// Sets the value without notifying handlers.
  /// </summary>
  public T DirectValue {
    get {
      return val;
    }
    set {
      val = value;
    }
  }

  /// <summary>
  /// 関数を登録する関数
  /// </summary>
  /// <param name="Act"></param>
  public void Add(Action<T> Act) {
    if (Act != null) {
      // A new handler is called once at once with the current value, before it is registered.
      Act(val);
      Action += Act;
    }
  }

  /// <summary>
  /// 関数の登録を削除する関数
  /// </summary>
  /// <param name="Act"></param>
  public void Remove(Action<T> Act) {
    if ((Action != null) && (Act != null)) {
      Action -= Act;
    }
  }

  /// <summary>
  /// 全ての関数の登録を削除する
  /// </summary>
  public void RemoveAll() {
    if (Action != null) {
      foreach (System.Delegate func in Action.GetInvocationList()) {
        Remove((Action<T>)func);
      }
    }
  }

  /// <summary>
  /// 値の違いに関係なく関数を実行する
  /// </summary>
  /// <param name="value">値</param>
  public void FourceExec(T value) {
    val = value;
    if ((Action != null)) {
      Action(val);
    }
  }
}
