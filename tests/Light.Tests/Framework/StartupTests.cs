/*
 * Checks that an Organization from Db.Organization loads back by its ID with the same name, and
 * that ServerApplication.ComponentFactory returns the concrete component for each contract
 * interface.
 */
using Light.Framework.Castle;
using Light.Framework.Component;
using Light.Framework.Contract;
using Light.Framework.Model;
using Xunit;

namespace Light.Tests.Framework
{
    public class StartupTests
    {
        public StartupTests()
        {
            Db.Start();
        }

        [Fact]
        public void EntitiesMapAndTheFactoryCreatesTheComponents()
        {
            Organization org = Db.Organization();
            // Loading by ID and comparing Name shows the entity mapping works in both directions.
            Organization loaded = EntityMediator<Organization>.Find(org.ID);
            Assert.Equal(org.Name, loaded.Name);
            Assert.IsType<UserComponent>(ServerApplication.ComponentFactory.Create<IUserComponent>());
            Assert.IsType<LogComponent>(ServerApplication.ComponentFactory.Create<ILogComponent>());
            Assert.IsType<SysParameterComponent>(ServerApplication.ComponentFactory.Create<ISysParameterComponent>());
            Assert.IsType<TaskComponent>(ServerApplication.ComponentFactory.Create<ITaskComponent>());
        }
    }
}
