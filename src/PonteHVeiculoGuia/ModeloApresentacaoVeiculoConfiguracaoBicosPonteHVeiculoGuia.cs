/*
 * Shows the total width of the sprayer's sections as text, next to the injected controllers and a
 * back command. LarguraDaSecao starts with a fixed text and is recomputed only when something
 * assigns it. While a controller exists, the setter replaces any assigned value with the sum of
 * Largura over the working session's sections, truncated to an integer.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using SolribexExtensions = Solribex.Presentation.View.UseCase.SolribexExtensions;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia;

public class ModeloApresentacaoVeiculoConfiguracaoBicosPonteHVeiculoGuia : PresentationModelBase<Void, Void>
{
    private readonly NavigationController navigationController;
    private string larguraDaSecao = "DADOS FIXOS";
    private ICommand comandoVoltar;

    public ModeloApresentacaoVeiculoConfiguracaoBicosPonteHVeiculoGuia(
        NavigationController navigationController,
        ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH,
        ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
    {
        this.navigationController = navigationController;
        ModeloAplicacaoControladorPulverizacaoPonteH = modeloAplicacaoControladorPulverizacaoPonteH;
        ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;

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

    public string LarguraDaSecao
    {
        get => larguraDaSecao;
        set
        {
            if (string.Equals(larguraDaSecao, value, StringComparison.Ordinal))
                return;
            
            larguraDaSecao = value;
            // Re-enters the setter. Example: assigning "0" when the sections sum to 240.6 stores
            // "0", then "240". The third assignment of "240" is equal and stops the recursion, and
            // both notifications fire with "240" stored.
            OnLarguraDaSecaoChanged();
            OnPropertyChanged(nameof(LarguraDaSecao));
        }
    }

    protected override Task OnRunFinishing()
    {
        return Task.CompletedTask;
    }

    protected override Task OnRunStarting(Void input)
    {
        return Task.CompletedTask;
    }

    private async void Voltar()
    {
        await navigationController.PopAsync(this).WithSync();
    }

    private void OnLarguraDaSecaoChanged()
    {
        // With no controller, the assigned value is kept as given.
        if (ModeloAplicacaoControladorPulverizacaoPonteH.Controlador != null)
        {
            // The cast truncates toward zero, so 240.6 becomes 240. No sections give 0.
            int valor = (int)ModeloAplicacaoControladorPulverizacaoPonteH.Controlador.ConfiguracaoControlador.SessaoDeTrabalho.Secoes.Sum(x => x.Largura.Value);
            LarguraDaSecao = valor.ToString(CultureInfo.InvariantCulture);
        }
    }
}
