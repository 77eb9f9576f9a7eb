/*
 * Checks both directions of the Packed ASCII and IEEE converters reached through Format
 * Translation, and the About box. Link clicks the main window's handler, invokes the named link
 * handler with null arguments, and returns the newest open form of the requested type.
 */
using System.Linq;
using System.Windows.Forms;
using TortaVel;
using Xunit;

/// <summary>
/// Jobs 11 and 12: Format Translation's two converters, and About.
/// </summary>
public class TranslateTests
{
    private static T Link<T>(MForm form, string link) where T : Form
    {
        Ui.Click(form, "Format_Translation_PB_Click");
        FormatTranslate translate = Application.OpenForms.OfType<FormatTranslate>().Last();
        Ui.Call(translate, link, null, null);
        return Application.OpenForms.OfType<T>().Last();
    }

    [Fact]
    public void PackedAsciiPacksAndUnpacks()
    {
        using (Ui ui = new Ui())
        {
            PATranslate pa = Link<PATranslate>(ui.Start(), "PA_Label_LinkClicked");
            Ui.Set(pa, "texttextBox", "HART");
            Ui.Click(pa, "Pack_BTN_Click");
            // Four characters of 6 bits each fill 24 bits, or three bytes.
            Assert.Equal("20 14 94", Ui.Get<TextBox>(pa, "packedtextBox").Text);
            Ui.Set(pa, "texttextBox", "");
            Ui.Click(pa, "Unpack_BTN_Click");
            Assert.Equal("HART", Ui.Get<TextBox>(pa, "texttextBox").Text);

            // Five characters are padded with spaces to eight and written back; eight 6-bit codes
            // make 48 bits, or six bytes.
            Ui.Set(pa, "texttextBox", "ABCDE");
            Ui.Click(pa, "Pack_BTN_Click");
            Assert.Equal("ABCDE   ", Ui.Get<TextBox>(pa, "texttextBox").Text);
            Assert.Equal(6, Ui.Get<TextBox>(pa, "packedtextBox").Text.Split(' ').Length);
            Ui.Click(pa, "Unpack_BTN_Click");
            Assert.Equal("ABCDE   ", Ui.Get<TextBox>(pa, "texttextBox").Text);

            Ui.Set(pa, "texttextBox", "hart");
            Ui.Click(pa, "Pack_BTN_Click");
            // Packing lowercase text and unpacking only two bytes raise two messages between them,
            // and the text stays hart.
            Ui.Set(pa, "packedtextBox", "20 14");
            Ui.Click(pa, "Unpack_BTN_Click");
            ui.Pump(200);
            Assert.Equal(2, ui.Messages.Count);
            Assert.Equal("hart", Ui.Get<TextBox>(pa, "texttextBox").Text);
        }
    }

    [Fact]
    public void IeeeConvertsBothWays()
    {
        using (Ui ui = new Ui())
        {
            IEEETranslate ieee = Link<IEEETranslate>(ui.Start(), "IEEE_Label_LinkClicked");
            Ui.Set(ieee, "numbertextBox", "1.0");
            Ui.Click(ieee, "ToBytes_BTN_Click");
            // Bytes are shown most significant first: 1.0 in IEEE 754 single precision is 3F 80 00
            // 00.
            Assert.Equal("3F 80 00 00", Ui.Get<TextBox>(ieee, "bytestextBox").Text);
            Ui.Set(ieee, "bytestextBox", "42 F6 E9 79");
            Ui.Click(ieee, "ToNumber_BTN_Click");
            Assert.Equal("123.456", Ui.Get<TextBox>(ieee, "numbertextBox").Text);
            // This pattern has every exponent bit set and a nonzero fraction, which makes it a
            // NaN, shown as ???.
            Ui.Set(ieee, "bytestextBox", "7F C0 00 00");
            Ui.Click(ieee, "ToNumber_BTN_Click");
            Assert.Equal("???", Ui.Get<TextBox>(ieee, "numbertextBox").Text);

            // A non-hex digit and a non-number each give a message, and the bad byte text is left
            // as typed.
            Ui.Set(ieee, "bytestextBox", "42 F6 E9 7G");
            Ui.Click(ieee, "ToNumber_BTN_Click");
            Ui.Set(ieee, "numbertextBox", "one");
            Ui.Click(ieee, "ToBytes_BTN_Click");
            ui.Pump(200);
            Assert.Equal(2, ui.Messages.Count);
            Assert.Equal("42 F6 E9 7G", Ui.Get<TextBox>(ieee, "bytestextBox").Text);
        }
    }

    [Fact]
    public void AboutNamesTheProgram()
    {
        using (Ui ui = new Ui())
        {
            Ui.Click(ui.Start(), "About_PB_Click");
            // Single checks that exactly one About window opened.
            AboutHU about = Application.OpenForms.OfType<AboutHU>().Single();
            Assert.Equal("TortaVel 1.0.0", Ui.Get<Label>(about, "namelabel").Text);
        }
    }
}
