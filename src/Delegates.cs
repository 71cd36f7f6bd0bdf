/// <summary>
/// Standard delegate types
/// </summary>
public delegate void Callback();
/// <summary>
/// Overloads share the name Callback and differ only in argument count, from one to four, all
/// returning nothing.
/// </summary>
public delegate void Callback<T0>(T0 arg0);
public delegate void Callback<T0, T1>(T0 arg0, T1 arg1);
public delegate void Callback<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
public delegate void Callback<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);
