namespace lanleLor.Quasator.Model
{
    public enum Meter
    {
        // 3 sub meters available

        // Total meter
        A,
        B,
        C,
        Total,
    }
}
