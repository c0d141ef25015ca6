// Stand-in for the WPF designer host's extensibility library (Microsoft.Windows.Design):
// feature providers and the attribute that ties one to a control type.
using System;

namespace Microsoft.Windows.Design.Features
{
    /// <summary>
    /// Base of everything the host creates per control from a FeatureAttribute (initializers,
    /// adorner and task providers).
    /// </summary>
    public abstract class FeatureProvider
    {
    }

    /// <summary>
    /// Ties a feature provider type to the control type it is added to; a type may carry several.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class FeatureAttribute : Attribute
    {
        public FeatureAttribute(Type featureProviderType)
        {
            FeatureProviderType = featureProviderType;
        }

        public Type FeatureProviderType { get; private set; }
    }
}
