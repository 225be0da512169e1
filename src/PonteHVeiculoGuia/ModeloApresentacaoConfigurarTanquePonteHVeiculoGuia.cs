/*
 * Presents the sprayer tank alarm level for editing on a navigation screen and hands saving over
 * to the sprayer controller. When the screen starts running, the level is read from the
 * controller's parameters into KgNivelAlarme, whose setter raises change notifications for the
 * view. AtualizarNivelAlarme copies the edited value back into those parameters. The save command
 * then executes the controller's own parameter-change command, and the back command pops this
 * screen off the navigation stack.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia
{
    /// <summary>
    /// Screen model for the H-bridge sprayer tank on a guided vehicle; it takes no input and returns
    /// no result, and it holds both controllers so the view can bind to them directly.
    /// </summary>
    public class ModeloApresentacaoConfigurarTanquePonteHVeiculoGuia : PresentationModelBase<Void, Void>
    {
        /// <summary>
        /// Used only by Voltar to remove this screen from navigation.
        /// </summary>
        private readonly NavigationController navigationController;
        private ICommand comandoSalvar;
        private ICommand comandoVoltar;
        private float kgNivelAlarme;

        public ModeloApresentacaoConfigurarTanquePonteHVeiculoGuia(NavigationController navigationController,
            SynchronizationContext synchronizationContext,
            ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH,
            ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
        {
            this.navigationController = navigationController;
            SynchronizationContext = synchronizationContext;
            ModeloAplicacaoControladorPulverizacaoPonteH = modeloAplicacaoControladorPulverizacaoPonteH;
            ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;

            // Both commands run their actions on the thread pool and are assigned through the
            // property setters, so replacing either one later also notifies the view.
            ComandoSalvar = new SynchronizedCommand(FuncaoSalvar, SynchronizationBehavior.ThreadPool, true);
            ComandoVoltar = new SynchronizedCommand(Voltar, SynchronizationBehavior.ThreadPool, true);
        }

        public ICommand ComandoSalvar
        {
            get { return comandoSalvar; }
            set
            {
                // object.Equals treats two nulls as equal, so assigning null twice raises no
                // notification.
                if (Equals(comandoSalvar, value))
                    return;

                comandoSalvar = value;
                OnPropertyChanged(nameof(ComandoSalvar));
            }
        }

        public ICommand ComandoVoltar
        {
            get { return comandoVoltar; }
            set
            {
                if (Equals(comandoVoltar, value))
                    return;

                comandoVoltar = value;
                OnPropertyChanged(nameof(ComandoVoltar));
            }
        }

        public ModeloAplicacaoControladorPulverizacaoPonteH ModeloAplicacaoControladorPulverizacaoPonteH { get; }

        public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; }

        public SynchronizationContext SynchronizationContext { get; }

        public float KgNivelAlarme
        {
            get { return kgNivelAlarme; }
            set
            {
                // Exact float comparison: only a different value notifies, so reloading 150 over
                // 150 stays silent.
                if (kgNivelAlarme == value)
                    return;

                kgNivelAlarme = value;
                OnPropertyChanged(nameof(KgNivelAlarme));
            }
        }

        /// <summary>
        /// Writes KgNivelAlarme into the sprayer controller's tank alarm-level parameter; saving
        /// applies it to the controller.
        /// </summary>
        public void AtualizarNivelAlarme()
        {
            ModeloAplicacaoControladorPulverizacaoPonteH.Parametros.NivelAlarmeTanque = KgNivelAlarme;
        }

        protected override Task OnRunFinishing()
        {
            // Nothing is written back on finish, so leaving without saving keeps Parametros as it
            // was unless AtualizarNivelAlarme ran.
            return Task.CompletedTask;
        }

        protected override Task OnRunStarting(Void input)
        {
            // A null stored level loads as 0 through GetValueOrDefault, so the view shows 0 when
            // no alarm level is set.
            KgNivelAlarme = ModeloAplicacaoControladorPulverizacaoPonteH.Parametros.NivelAlarmeTanque.GetValueOrDefault();
            return Task.CompletedTask;
        }

        private async void Voltar()
        {
            // Removes this screen from the navigation stack, on the thread pool as configured for
            // ComandoVoltar.
            await navigationController.PopAsync(this).WithSync();
        }

        private void FuncaoSalvar()
        {
            // Runs the controller's command with a null argument; it does not copy KgNivelAlarme
            // itself, so an edit reaches Parametros only if AtualizarNivelAlarme ran first.
            ModeloAplicacaoControladorPulverizacaoPonteH.ComandoAlteraParametroPulverizacao.Execute(null);
        }
    }
}
