/// <summary>
/// Factory methods that build two-, three- or four-item SWTuple instances, letting the compiler
/// infer the type parameters from the arguments.
/// </summary>
public static class SWTuple
{
  public static SWTuple<T1, T2> Create<T1, T2>(T1 item1, T2 second)
  {
    return new SWTuple<T1, T2>(item1, second);
  }

  public static SWTuple<T1, T2, T3> Create<T1, T2, T3>(T1 item1, T2 second, T3 third)
  {
    return new SWTuple<T1, T2, T3>(item1, second, third);
  }

  public static SWTuple<T1, T2, T3, T4> Create<T1, T2, T3, T4>(T1 item1, T2 second, T3 third, T4 fourth)
  {
    return new SWTuple<T1, T2, T3, T4>(item1, second, third, fourth);
  }
}
