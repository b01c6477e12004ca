using System;
using System.Threading;
using System.Windows.Forms;
using WindowsApplication1;
using Xunit;

namespace Tests
{
    // Form1 as the program shows it, once for the class; it is hidden, never closed, since
    // closing it ends the program.
    public class ShownForm : ProgramFolder
    {
        public readonly Form1 Form;

        public ShownForm()
        {
            Write(@"Config/WEBTDSADPLiveUpdate.xml", "<webetax><ADPversion>3.5</ADPversion></webetax>");
            Form = new Form1();
            Form.Show();
            // Lets the start-up check, offline here, run to its end.
            for (int i = 0; i < 40; i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }

        public override void Dispose()
        {
            Form.Hide();
            base.Dispose();
        }
    }

    public class FormTests : IClassFixture<ShownForm>
    {
        private readonly Form1 form;

        public FormTests(ShownForm shown)
        {
            form = shown.Form;
        }

        [Fact]
        public void StartShowsVersionAndRegisterLinkWhileUnregistered()
        {
            Assert.Equal("WEB-TDS ADP Ver-3.5", form.Text);
            Assert.True(form.Controls["registerLinkLabel"].Visible);
        }

        private string[] Delay(DateTime paid, DateTime deducted, DateTime deposited)
        {
            ((DateTimePicker)form.Controls["fromDatePicker"]).Value = paid;
            ((DateTimePicker)form.Controls["deductionDatePicker"]).Value = deducted;
            ((DateTimePicker)form.Controls["depositDatePicker"]).Value = deposited;
            return ProgramFolder.Dialogs(() => ((Button)form.Controls["calculateButton"]).PerformClick()).ToArray();
        }

        [Fact]
        public void DelaySplitsMonthsBetweenDeductionAndDeposit()
        {
            // Paid in January, deducted in February, deposited in April: deposit is due by
            // 7 February; January to April is 4 months, February to April 3 of them.
            Assert.Equal(new[] { "delaydeduction = 1", "delaydeposit = 3" },
                Delay(new DateTime(2024, 1, 10), new DateTime(2024, 2, 20), new DateTime(2024, 4, 5)));
            // Deducted in the month of payment: the whole delay is the deposit's.
            Assert.Equal(new[] { "delaydeduction = 0", "delaydeposit = 3" },
                Delay(new DateTime(2024, 1, 10), new DateTime(2024, 1, 20), new DateTime(2024, 3, 8)));
            // Across the turn of the year: November to February is 4 months, December to February 3.
            Assert.Equal(new[] { "delaydeduction = 1", "delaydeposit = 3" },
                Delay(new DateTime(2023, 11, 10), new DateTime(2023, 12, 20), new DateTime(2024, 2, 5)));
        }

        [Fact]
        public void DelayShowsNothingForDepositByTheSeventhOfNextMonth()
        {
            Assert.Empty(Delay(new DateTime(2024, 1, 10), new DateTime(2024, 1, 20), new DateTime(2024, 2, 7)));
        }
    }
}
