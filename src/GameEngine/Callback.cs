/// <summary>
/// Delegates for callbacks of zero to three arguments; Callback2 versions return values.
/// </summary>
public delegate void Callback();
public delegate K Callback2<K>();
public delegate K Callback2<K, T>(T p0);
public delegate void Callback<T>(T p0);
public delegate void Callback<T, U>(T p0, U p1);
public delegate void Callback<T, U, V>(T p0, U p1, V p2);
