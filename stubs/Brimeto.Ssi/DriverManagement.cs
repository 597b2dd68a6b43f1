// Stand-in for the Brimeto SSI SDK driver management: finds the drivers in a loaded driver assembly and builds them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Brimeto.Ssi.DriverManagement
{
    public class IsvDetails
    {
        public IsvDetails(string applicationName, string applicationId)
        {
        }
    }

    public interface IDriverInformation { }

    public class DriverManager
    {
        public DriverManager(IsvDetails isvDetails)
        {
        }

        public IList<IDriverInformation> RegisterDriverAssembly(Assembly assembly)
        {
            return assembly.GetTypes()
                .Where(type => typeof(IDriver).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract)
                .Select(type => (IDriverInformation)new DriverInformation(type))
                .ToList();
        }

        public IDriver CreateDriver(IDriverInformation driverInformation)
        {
            return (IDriver)Activator.CreateInstance(((DriverInformation)driverInformation).DriverType);
        }

        private class DriverInformation : IDriverInformation
        {
            public DriverInformation(Type driverType)
            {
                DriverType = driverType;
            }

            public Type DriverType { get; }
        }
    }
}
