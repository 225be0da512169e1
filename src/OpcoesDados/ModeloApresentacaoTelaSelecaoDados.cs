/*
 * A screen model whose back command pops it and whose two commands push the work-map and
 * work-report presenters. Both presenters are created once, from their factories, in the
 * constructor, and are held for the model's lifetime. Navigation goes through the shared
 * NavigationController, and the run hooks do no work.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.FrameworkLib.Presentation.View;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.OpcoesDados
{
    public class ModeloApresentacaoTelaSelecaoDados : PresentationModelBase<Void, Void>
    {
        private readonly NavigationController navigationController;
        /// <summary>
        /// Created once in the constructor, so each press of the map command pushes this same
        /// instance; the report presenter below works the same way.
        /// </summary>
        private readonly PresenterBase<PonteHVeiculoGuia.ModeloApresentacaoMapaDoTrabalhoPonteHVeiculoGuia, Void, Void> apresentacaoMapaDoTrabalho;
        private readonly PresenterBase<PonteHVeiculoGuia.ModeloApresentacaoRelatorio, Void, Void> apresentacaoRelatorioDoTrabalho;

        public ModeloApresentacaoTelaSelecaoDados(NavigationController navigationController, Factory<PresenterBase<PonteHVeiculoGuia.ModeloApresentacaoMapaDoTrabalhoPonteHVeiculoGuia, Void, Void>> fabricaApresentacaoMapaDoTrabalho,
            Factory<PresenterBase<PonteHVeiculoGuia.ModeloApresentacaoRelatorio, Void, Void>> fabricaApresentacaoRelatorioDoTrabalho)
        {
            this.navigationController = navigationController;

            // Each command wraps an async void method, so an exception from the awaited navigation
            // is not returned to the code that executed the command.
            ComandoVoltar = new SynchronizedCommand(FuncaoVoltar);
            ComandoMapaDoTrabalho = new SynchronizedCommand(FuncaoMapaDoTrabalho);
            ComandoRelatorioDoTrabalho = new SynchronizedCommand(FuncaoRelatorioDoTrabalho);

            // Each factory is called once here and is not stored, so later pushes cannot get a
            // fresh presenter.
            apresentacaoMapaDoTrabalho = fabricaApresentacaoMapaDoTrabalho.Create();
            apresentacaoRelatorioDoTrabalho = fabricaApresentacaoRelatorioDoTrabalho.Create();
        }

        public ICommand ComandoVoltar { get; }
        public ICommand ComandoMapaDoTrabalho { get; }
        public ICommand ComandoRelatorioDoTrabalho { get; }

        protected override Task OnRunFinishing()
        {
            return Task.CompletedTask;
        }

        protected override Task OnRunStarting(Void input)
        {
            return Task.CompletedTask;
        }

        private async void FuncaoVoltar()
        {
            // This model passes itself to PopAsync, and WithSync is applied to the returned task
            // before it is awaited.
            await navigationController.PopAsync(this).WithSync();
        }

        private async void FuncaoMapaDoTrabalho()
        {
            await navigationController.PushAsync(apresentacaoMapaDoTrabalho).WithSync();
        }

        private async void FuncaoRelatorioDoTrabalho()
        {
            await navigationController.PushAsync(apresentacaoRelatorioDoTrabalho).WithSync();
        }
    }
}
