// Stands in for Xamarin.Android's [GeneratedEnum] (marks an int parameter bound as an enum).
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
