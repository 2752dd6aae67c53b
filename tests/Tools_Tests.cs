using System.IO;
using Xunit;

public class Tools_Tests
{
	// The tool fetches 36000..36204 from the site stand-in and writes each page's nine fields; an id the site lacks is
	// logged as an error and writes nothing.
	[Fact]
	public void The_idiom_tool_writes_the_fields_of_each_page_the_site_has()
	{
		string device = Game.New_Device();
		string log = Game.Play(null, device, "wait 60\n", "Tools");
		string forth = Path.Combine(device, "Data", "Forth");
		Assert.Equal(6, log.Split("OK!!!").Length - 1);
		Assert.Equal(199, log.Split("Error!!!").Length - 1);
		Assert.Equal(new[] { "井底之蛙", "jǐng dǐ zhī wā", "ㄐㄧㄥˇ ㄉㄧˇ ㄓ ㄨㄚ", "坐井觀天、管窺蠡測", "見多識廣、博古通今",
			"《莊子．秋水》：「井鼃不可以語於海者，拘於虛也。」", "比喻見識淺陋的人。", "多讀書、多旅行，才不會像井底之蛙一樣眼界狹小。",
			"用在「見識淺陋」的表述上。" }, File.ReadAllLines(Path.Combine(forth, "_text_temp", "36000", "36037.txt")));
		Assert.Contains("<td>井底之蛙</td>", File.ReadAllText(Path.Combine(forth, "_html_temp", "36000", "36037.html")));
		Assert.Contains("Get 36038 Error!!!", log);
		Assert.False(File.Exists(Path.Combine(forth, "_text_temp", "36000", "36038.txt")));
		Assert.False(File.Exists(Path.Combine(forth, "_html_temp", "36000", "36038.html")));
	}
}
