/*
 * Supports a screen with no state or logic of its own. It passes the injected sprayer and
 * guide-vehicle controllers straight to the view for binding and offers a back command that pops
 * this screen from the navigation controller. The run start and finish hooks complete immediately
 * without touching the controllers.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using SolribexExtensions = Solribex.Presentation.View.UseCase.SolribexExtensions;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia;

public class ModeloApresentacaoTesteDeCalibracaoPonteHVeiculoGuia : PresentationModelBase<Void, Void>
{
    private readonly NavigationController navigationController;
    private ICommand comandoVoltar;

    public ModeloApresentacaoTesteDeCalibracaoPonteHVeiculoGuia(
        NavigationController navigationController,
        ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH,
        ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
    {
        this.navigationController = navigationController;
        ModeloAplicacaoControladorPulverizacaoPonteH = modeloAplicacaoControladorPulverizacaoPonteH;
        ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;

        // Set through the public property, which notifies bindings only when the command instance
        // actually differs.
        ComandoVoltar = new SynchronizedCommand(Voltar);
    }

    public ICommand ComandoVoltar
    {
        get => comandoVoltar;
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

    protected override Task OnRunFinishing()
    {
        return Task.CompletedTask;
    }

    protected override Task OnRunStarting(Void input)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Pops this exact instance from the navigation controller; only the screen itself is named.
    /// </summary>
    private async void Voltar()
    {
        await navigationController.PopAsync(this).WithSync();
    }
}
