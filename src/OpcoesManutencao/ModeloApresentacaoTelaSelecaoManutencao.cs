/*
 * Backs a maintenance selection screen with two bindable commands. One command pops this screen
 * off the navigation stack. The other asks the injected factory for a flowmeter-settings presenter
 * and pushes it. The screen takes no input and returns none, and its run hooks do nothing, so all
 * behaviour lives in the two command handlers.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesManutencao
{
    public class ModeloApresentacaoTelaSelecaoManutencao : PresentationModelBase<Void, Void>
    {
        private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracoesDoFluxometro, Void, Void>>
            fabricaApresentacaoConfiguracoesDoFluxometro;

        private readonly NavigationController navigationController;

        public ModeloApresentacaoTelaSelecaoManutencao(NavigationController navigationController,
            Factory<PresenterBase<ModeloApresentacaoConfiguracoesDoFluxometro, Void, Void>>
                fabricaApresentacaoConfiguracoesDoFluxometro)
        {
            this.navigationController = navigationController;
            this.fabricaApresentacaoConfiguracoesDoFluxometro = fabricaApresentacaoConfiguracoesDoFluxometro;
            // Both commands are created once here and exposed through get-only properties, so
            // bindings read them after construction and they never change.
            ComandoVoltar = new SynchronizedCommand(FuncaoVoltar, SynchronizationBehavior.BeginInvoke, true);
            ComandoConfigurarValvula =
                new SynchronizedCommand(FuncaoConfigurarValvula, SynchronizationBehavior.BeginInvoke, true);
        }

        public ICommand ComandoConfigurarValvula { get; }
        public ICommand ComandoVoltar { get; }

        protected override Task OnRunFinishing()
        {
            return Task.CompletedTask;
        }

        protected override Task OnRunStarting(Void input)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Passes this model itself to PopAsync to identify which screen to remove.
        /// </summary>
        private async void FuncaoVoltar()
        {
            await navigationController.PopAsync(this).WithSync();
        }

        private async void FuncaoConfigurarValvula()
        {
            // Create is called on every press rather than once at construction, so each push asks
            // the factory for its own presenter.
            await navigationController.PushAsync<ModeloApresentacaoConfiguracoesDoFluxometro>(
                fabricaApresentacaoConfiguracoesDoFluxometro.Create()).WithSync();
        }
    }
}
