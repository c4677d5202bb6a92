namespace LivingDoc.Dtos
{
    /// <summary>
    /// Where a [Scope] attribute stands: on the step definition method or on its class.
    /// </summary>
    public enum ScopeLevelType
    {
        Method,
        Class
    }
}
