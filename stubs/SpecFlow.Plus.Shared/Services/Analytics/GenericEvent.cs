// Stand-in for the closed analytics library: see the README.
using System.Collections.Generic;

namespace SpecFlow.Plus.Shared.Services.Analytics
{
    /// <summary>
    /// A named analytics event with its properties.
    /// </summary>
    public class GenericEvent
    {
        public GenericEvent(string name, Dictionary<string, string> properties)
        {
            Name = name;
            Properties = properties;
        }

        public string Name { get; }

        public Dictionary<string, string> Properties { get; }
    }
}
