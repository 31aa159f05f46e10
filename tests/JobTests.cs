using MELRAREN.conponent;
using mapPoiExport.bean;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MapPoiExport.Tests
{
    /// <summary>
    /// The jobs of the collect panel, each driven through the main window.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void Start_opens_the_panel_in_trial_with_the_dictionary_map_and_the_provinces()
        {
            var p = new Panel();
            Assert.Equal("高德地图", Ui.Do(() => p.Get<ComboBox>("mapTypeInput").SelectedItem));
            Assert.Equal(new[] { "--选择省份--", "广东省", "北京市", "海南省", "澳门特别行政区" },
                Ui.Do(() => p.Get<ComboBox>("provinceInput").Items.Cast<string>().ToArray()));
            Assert.False(p.Get<bool>("isAuth"));
            p.Close();
        }

        [Fact]
        public void Choosing_a_province_lists_its_cities_and_checking_two_fills_the_box()
        {
            var p = new Panel();
            p.Choose("provinceInput", "广东省");
            var list = Ui.Do(() => Ui.All(p.Collect).OfType<CheckedListBox>().Single());
            Assert.Equal(new[] { "广州市", "深圳市", "中山市", "东莞市" }, Ui.Do(() => list.Items.Cast<string>().ToArray()));
            Ui.Do(() => { list.SetItemChecked(0, true); list.SetItemChecked(3, true); });
            Assert.Equal("广州市,东莞市", Ui.Do(() => p.Get<Control>("citySelect").Text));
            p.Close();
        }
    }
}
