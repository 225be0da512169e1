/*
 * Describes one button (name, label, image bytes, visibility and click command) as bindable
 * properties that report their changes.
 */
using System.Collections.Generic;
using Solribex.Presentation.View;
using System.ComponentModel;
using System.Windows.Input;
using PropertyChanged;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.Utils
{
    /// <summary>
    /// The PropertyChanged weaver injects event raising into every auto-property setter, so the
    /// declared event fires without hand-written code.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class BotaoDireitaInfo : INotifyPropertyChanged
    {
        public BotaoDireitaInfo(string nomeBotao, string text,
            IEnumerable<byte> sourceImage, System.Action commandAction, bool isVisible)
        {
            NomeBotao = nomeBotao;

            Text = text;
            SourceImage = sourceImage;

            // Callers bind to this command rather than the raw action, and it is tied to the
            // pointer-pressed synchronization behavior.
            Command = new SynchronizedCommand(commandAction, SynchronizationBehavior.POINTER_PRESSED, true);

            IsVisible = isVisible;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string NomeBotao { get; set; }
        public string Text { get; set; }
        public IEnumerable<byte> SourceImage { get; set; }
        public ICommand Command { get; set; }
        public bool IsVisible { get; set; }
    }
}
