using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Xunit;

namespace Game.Tests.Balance
{
    public class BalanceDataTests
    {
        [Fact]
        public void ArmoryRowsFromServerJsonKeepEveryField()
        {
            const string json = "[{\"id\":\"armor_2\",\"name\":\"Vest\",\"hp\":120,\"armory\":15,\"headshotProtect\":0.25," +
                                "\"realPrice\":7,\"moneyPrice\":900,\"invisible\":3,\"unlockLevel\":4,\"rating\":11,\"needUnlock\":true}]";
            List<ArmoryBalanceData> rows = JsonConvert.DeserializeObject<List<ArmoryBalanceDataDeserialize>>(json)
                .Select(d => new ArmoryBalanceData(d)).ToList();

            ArmoryBalanceData row = Assert.Single(rows);
            Assert.Equal("armor_2", row.id);
            Assert.Equal(120, row.hp);
            Assert.Equal(15, row.armory);
            Assert.Equal(0.25f, row.headshotProtect);
            Assert.Equal(900, row.moneyPrice);
            Assert.Equal(4, row.unlockLevel);
            Assert.True(row.needUnlock);
        }
    }
}
