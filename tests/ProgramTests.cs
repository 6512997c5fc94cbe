/*
 * Checks the program's assembly resolver, found by reflection and bound as a ResolveEventHandler.
 * A full assembly name it knows yields an assembly with that simple name, and an unknown name
 * yields null.
 */
namespace Network_Parameter_Utility.Tests
{
    using System;
    using System.Reflection;
    using Xunit;

    public class ProgramTests
    {
        [Fact]
        public void ResolverReturnsEmbeddedAssemblyAndNullForUnknownName()
        {
            // OnResolveAssembly is non-public and static, so it needs these binding flags;
            // CreateDelegate throws if its signature does not fit ResolveEventHandler.
            MethodInfo resolver = typeof(ViewModel.SettingViewModel).Assembly.GetType("Network_Parameter_Utility.Program")
                .GetMethod("OnResolveAssembly", BindingFlags.NonPublic | BindingFlags.Static);
            var handler = (ResolveEventHandler)Delegate.CreateDelegate(typeof(ResolveEventHandler), resolver);

            Assembly extras = handler(null, new ResolveEventArgs("GalaSoft.MvvmLight.Extras, Version=5.4.1.1, Culture=neutral, PublicKeyToken=null"));

            Assert.Equal("GalaSoft.MvvmLight.Extras", extras.GetName().Name);
            Assert.Null(handler(null, new ResolveEventArgs("Nothing.Embedded, Version=1.0.0.0")));
        }
    }
}
