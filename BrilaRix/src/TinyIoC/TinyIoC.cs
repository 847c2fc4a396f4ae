namespace TinyIoC
{
    /// <summary>
    /// Specifies the action to take when attempting to resolve a type that has
    /// not been registered.
    /// </summary>
    public enum UnregisteredResolutionActions
    {
        /// <summary>
        /// Attempt to resolve type, even if the type has not been registered.
        /// </summary>
        AttemptResolve,

        /// <summary>
        /// Fail resolution if type not explicitly registered
        /// </summary>
        Fail,

        /// <summary>
        /// Attempt to resolve unregistered type if requested type is generic
        /// and a registration exists for the generic type definition.
        /// </summary>
        GenericsOnly
    }

    /// <summary>
    /// What to do when a named resolution fails.
    /// </summary>
    public enum NamedResolutionFailureActions
    {
        /// <summary>
        /// Attempt to resolve the type, even if the named resolution has failed.
        /// </summary>
        AttemptUnnamedResolution,

        /// <summary>
        /// Fail resolution if type not explicitly registered
        /// </summary>
        Fail
    }

    /// <summary>
    /// How a repeated registration of the same type is handled.
    /// </summary>
    public enum DuplicateImplementationActions { RegisterSingle, RegisterMultiple, Fail }
}
