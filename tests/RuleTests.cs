/*
 * Checks the rules that the play jobs rest on: the XML reader's walk through nested tags, the
 * event handler's delivery, the character table's size and bounds, hex colours, the zero-score
 * edge case, and ads during an evolution. The tests that call an Instance or play the game call
 * Start first.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    private class Listener : IBGEventListener
    {
        public readonly List<BGEvent> events = new List<BGEvent>();
        public void OnEvent(BGEvent e) => events.Add(e);
    }

    [Fact]
    public void XmlReaderWalksNestedTagsAndStopsAtTheParentsClosingTag()
    {
        // Content is trimmed, so the id written as " 3 " reads back as 3, and closing tags carry
        // no content.
        var reader = new BGXmlReader("<levels>\n <level>\n  <id> 3 </id>\n  <name>Blob</name>\n </level>\n <level><id>4</id></level>\n</levels>");
        Assert.True(reader.Read());
        Assert.Equal("levels", reader.tagName);
        Assert.True(reader.Read());
        Assert.Equal("level", reader.tagName);

        var read = new List<string>();
        while (reader.Read("level")) read.Add((reader.isOpeningTag ? "" : "/") + reader.tagName + "=" + reader.content);
        Assert.Equal(new[] { "id=3", "/id=", "name=Blob", "/name=" }, read);

        Assert.True(reader.Read());
        Assert.Equal("level", reader.tagName);
        Assert.True(reader.isOpeningTag);
        while (reader.Read("level")) { }
        // Once the second level's inner tags are used up, one closing tag is left before the input
        // ends.
        Assert.True(reader.Read());
        Assert.False(reader.isOpeningTag);
        Assert.False(reader.Read());
    }

    [Fact]
    public void EventHandlerHandsOneEventToEveryListenerOfItsIdTheSenderToo()
    {
        Start();
        Listener sender = new Listener(), other = new Listener(), elsewhere = new Listener();
        BGEventHandler.Instance.Subscribe(sender, 7);
        BGEventHandler.Instance.Subscribe(other, 7);
        BGEventHandler.Instance.Subscribe(elsewhere, 8);

        BGEventHandler.Instance.TriggerEvent(sender, 7, "data");
        // The sender is handed its own event, and each listener of the id gets the very same event
        // object.
        Assert.Same(sender.events[0], Assert.Single(other.events));
        Assert.Same(sender, other.events[0].sender);
        Assert.Equal("data", other.events[0].data);
        Assert.Empty(elsewhere.events);
        // An id with no listener has to pass without an exception.
        BGEventHandler.Instance.TriggerEvent(sender, 9, null);
    }

    [Fact]
    public void CharacterManagerReadsEighteenCharactersForTenLevels()
    {
        Start();
        Assert.Equal(10, CharacterManager.Instance.GetLevelsCount());
        Assert.Equal("Sabertooth", CharacterManager.Instance.GetCharacter(17).name);
        Assert.Equal(80, CharacterManager.Instance.GetCharacter(17).score);
        // Characters are numbered 0 to 17, so 18 and -1 both fall outside the table and give null.
        Assert.Null(CharacterManager.Instance.GetCharacter(18));
        Assert.Null(CharacterManager.Instance.GetCharacter(-1));
    }

    [Fact]
    public void HexToColorReadsRedGreenBlueAndAlpha()
    {
        Color color = BGColor.HexToColor("EF4E8980");
        // Each pair of hex digits is one channel divided by 255: EF gives 239, and the last pair,
        // 80, gives an alpha of 128.
        Assert.Equal(new[] { 239 / 255f, 78 / 255f, 137 / 255f, 128 / 255f }, new[] { color.r, color.g, color.b, color.a });
    }

    [Fact]
    public void AScoreOfExactlyZeroNeedsOneMoreTapToEvolve()
    {
        Start(0, 0, 1f);
        // A score of 1 falls to 0 on the first tap without the overlay; only the next tap brings
        // the overlay up.
        Assert.DoesNotContain("evolve overlay", Do("tap"));
        Assert.Contains("evolve overlay", Do("tap"));
    }

    [Fact]
    public void NoAdIsShownDuringAnEvolution()
    {
        Start(0, 0, 0f);
        UseUpScore();
        Do("ad");
        Assert.DoesNotContain("Ads: rewarded video shown", Output);
    }
}
