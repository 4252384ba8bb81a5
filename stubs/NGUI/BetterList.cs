// Stand-in for NGUI's BetterList<T>: a plain list (Add, Contains, Clear).
public class BetterList<T> : System.Collections.Generic.List<T> {
}
