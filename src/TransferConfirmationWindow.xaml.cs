/*
 * Shows a read-only summary of the transfer held in SignerApp.m_przelew inside a user control, and
 * lets the user close the window that hosts it. On construction the control binds to itself,
 * copies the shared transfer into its own TransferDocument and fills each text block from that
 * copy. The title and the second details block are decrypted with CryptoApi.Decrypt after their
 * parts are joined. Whether the podpisy field is empty decides between the signed and unsigned
 * layouts, and a helper maps a code string to a Polish label for the type block.
 */
using System;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using FirstFloor.ModernUI.Presentation;

namespace App.Signing
{
    public sealed partial class TransferConfirmationWindow : UserControl
    {
        /// <summary>
        /// Filled from SignerApp.m_przelew in ShowTransfer, and every text block is then read from
        /// this field rather than from the shared object.
        /// </summary>
        private TransferDocument transferDocument = new TransferDocument();

        public TransferConfirmationWindow()
        {
            // Must run before ShowTransfer, because the named text blocks that it fills are
            // created here.
            this.InitializeComponent();
            // Lets XAML bindings resolve against this control's own members.
            base.DataContext = this;
            this.ShowTransfer();
        }

        private void btnZamknij_Click(object sender, RoutedEventArgs e)
        {
            this.CloseDialog();
        }

        private void CloseDialog()
        {
            SignerApp.UpdateIdleTimeout();
            // Closes the whole host window, not just this control.
            Window.GetWindow(this).Close();
        }

        private void ShowTransfer()
        {
            SignerApp.UpdateIdleTimeout();
            transferDocument.CopyFrom(SignerApp.m_przelew);
            // The four title parts are joined first and decrypted as one string, so a value split
            // across parts is decrypted whole.
            titleBlock.Text = CryptoApi.Decrypt(transferDocument.tytul1 + transferDocument.tytul2 + transferDocument.tytul3 + transferDocument.tytul4);
            firstDetailsBlock.Text = transferDocument.rachNadawcy;
            secondDetailsBlock.Text = CryptoApi.Decrypt(transferDocument.Line1 + transferDocument.Line2 + transferDocument.Line3 + transferDocument.Line4 + transferDocument.Line5 + transferDocument.Line6 + transferDocument.Line7);
            // Parts A, B, C and D show as "A-B-C-D" here and as "A/B/C/D" for the payee, and empty
            // parts still leave their separators.
            payerDetailsBlock.Text = transferDocument.nadawca1 + "-" + transferDocument.nadawca2 + "-" + transferDocument.nadawca3 + "-" + transferDocument.nadawca4;
            payeeDetailsBlock.Text = transferDocument.odbiorca1 + "/" + transferDocument.odbiorca2 + "/" + transferDocument.odbiorca3 + "/" + transferDocument.odbiorca4;
            // Trim drops the trailing space when waluta is empty, so an amount of 100 with no
            // currency shows as "100".
            amountBlock.Text = string.Format("{0} {1}", transferDocument.kwota, transferDocument.waluta).Trim();
            dateBlock.Text = transferDocument.data.ToString("dd.MM.yyyy");
            typeBlock.Text = this.DescribeAuthorization(transferDocument.typ);
            statusBlock.Text = ((transferDocument.kto_modyfikowal == "") ? "BRAK ODP." : transferDocument.kto_modyfikowal);
            valueDateBlock.Text = transferDocument.data_modyfikacji.ToString("dd.MM.yyyy");
            // An empty podpisy hides both signature elements and returns early, so failureBlock
            // keeps whatever text it already had.
            if (transferDocument.podpisy == "")
            {
                successPanelBlock.Visibility = Visibility.Collapsed;
                failureBlock.Visibility = Visibility.Collapsed;
                messageLabel.Text = "--- NIE PODPISANO ---";
                return;
            }
            successPanelBlock.Visibility = Visibility.Visible;
            failureBlock.Visibility = Visibility.Visible;
            messageLabel.Text = "--- PODPISANO ---";
            failureBlock.Text = transferDocument.podpisy;
        }

        /// <summary>
        /// Takes four characters at index 2, and each of four fixed codes has its own label. Any
        /// other code falls through to the two characters at index 6, which select a label for "00"
        /// through "05". For example, "XX999902" gives "Nr telefonu". A null or too-short string
        /// throws, and the empty catch then leaves the result as "".
        /// </summary>
        private string DescribeAuthorization(string nrAutoryzacji)
        {
            string result = "";
            try
            {
                string a = nrAutoryzacji.Substring(2, 4).Trim();
                if (!(a == "0000"))
                {
                    if (!(a == "0100"))
                    {
                        if (!(a == "0102"))
                        {
                            if (!(a == "0103"))
                            {
                                string text = nrAutoryzacji.Substring(6, 2);
                                if (!(text == "00"))
                                {
                                    if (!(text == "01"))
                                    {
                                        if (!(text == "02"))
                                        {
                                            if (!(text == "03"))
                                            {
                                                if (!(text == "04"))
                                                {
                                                    if (text == "05")
                                                    {
                                                        result = "Nr czeku";
                                                    }
                                                }
                                                else
                                                {
                                                    result = "Pobranie kontrolki retail";
                                                }
                                            }
                                            else
                                            {
                                                result = "Poprzedni kod odpowiedzi serwera autoryzacji kart";
                                            }
                                        }
                                        else
                                        {
                                            result = "Nr telefonu";
                                        }
                                    }
                                    else
                                    {
                                        result = "Nr faktury";
                                    }
                                }
                                else
                                {
                                    result = "Nr rachunku";
                                }
                            }
                            else
                            {
                                result = "Typ produktu";
                            }
                        }
                        else
                        {
                            result = "Nr odtworzenia transakcji";
                        }
                    }
                    else
                    {
                        result = "Nr autoryzacji transakcji marketingowej";
                    }
                }
                else
                {
                    // Because a is "0000", characters 4 and 5 are "00", so Substring(4) equals
                    // "00" only for a string of exactly six characters. "XX0000" gives the
                    // financial label, while "XX000001" gives the marketing one.
                    result = ((nrAutoryzacji.Substring(4) == "00") ? "NUMER AUTORYZACJI TRANSAKCJI FINANSOWEJ" : "NUMER AUTORYZACJI TRANSAKCJI MARKETINGOWEJ (kupon CALVIRIX Card)");
                }
            }
            catch
            {
            }
            // Still "" when no code matched or when a substring call threw.
            return result;
        }
    }
}
