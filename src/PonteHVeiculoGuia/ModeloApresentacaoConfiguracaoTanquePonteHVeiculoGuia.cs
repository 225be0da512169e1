/*
 * Backs a tank screen. On run start it computes the litres still missing, subscribes to the
 * spraying controller's PropertyChanged and fills the progress bar from the current level and the
 * capacity. A refuel command adds the Abastecer amount to the level, capped at the capacity. While
 * subscribed, an Indicadores change that moves the level by at least 0.01 from the last recorded
 * value refreshes the bar. Finishing removes the subscription and clears the missing litres,
 * pairing with the start.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Maquina.Controladores.ModeloAplicacao.Pulverizacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer.PonteHVeiculoGuia;

public class ModeloApresentacaoConfiguracaoTanquePonteHVeiculoGuia :
    PresentationModelBase<Void, Void>
{
    private readonly NavigationController
        navigationController;

    /// <summary>
    /// Level last used by UpdateProgressBarValue. It starts at 0 and is the reference for the 0.01
    /// change threshold in OnIndicadoresPropertyMudou.
    /// </summary>
    private float nivelAtualDoTanque;


    public ModeloApresentacaoConfiguracaoTanquePonteHVeiculoGuia(NavigationController navigationController, SynchronizationContext synchronizationContext, ModeloAplicacaoControladorPulverizacaoPonteH modeloAplicacaoControladorPulverizacaoPonteH, ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
    {
        this.navigationController = navigationController;
        SynchronizationContext = synchronizationContext;
        ModeloAplicacaoControladorPulverizacaoPonteH =
            modeloAplicacaoControladorPulverizacaoPonteH;
        ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;

        ComandoAbastecer = new SynchronizedCommand(TaskAbastecer);
        ComandoVoltar = new SynchronizedCommand(Voltar);
    }

    private ICommand comandoAbastecer;

    public ICommand ComandoAbastecer
    {
        get => comandoAbastecer;
        set
        {
            if (Equals(comandoAbastecer, value)) return;
            comandoAbastecer = value;
            OnPropertyChanged(nameof(ComandoAbastecer));
        }
    }

    private ICommand comandoVoltar;

    public ICommand ComandoVoltar
    {
        get => comandoVoltar;
        set
        {
            if (Equals(comandoVoltar, value)) return;
            comandoVoltar = value;
            OnPropertyChanged(nameof(ComandoVoltar));
        }
    }

    private float abastecer;

    public float Abastecer
    {
        get => abastecer;
        set
        {
            if (abastecer == value) return;
            abastecer = value;
            OnPropertyChanged(nameof(Abastecer));
        }
    }

    private float? litrosRestantesCalculo;

    public float? LitrosRestantesCalculo
    {
        get => litrosRestantesCalculo;
        set
        {
            if (Nullable.Equals(litrosRestantesCalculo, value)) return;
            litrosRestantesCalculo = value;
            OnPropertyChanged(nameof(LitrosRestantesCalculo));
        }
    }

    private double progressBarValue = 0;

    public double ProgressBarValue
    {
        get => progressBarValue;
        set
        {
            if (progressBarValue == value) return;
            progressBarValue = value;
            OnPropertyChanged(nameof(ProgressBarValue));
        }
    }

    public SynchronizationContext SynchronizationContext
    {
        get;
    }

    public ModeloAplicacaoControladorPulverizacaoPonteH ModeloAplicacaoControladorPulverizacaoPonteH
    {
        get;
    }

    public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia
    {
        get;
    }

    public void UpdateProgressBarValue()
    {
        // When either value is unknown, the bar and the recorded level are left untouched.
        if (!ModeloAplicacaoControladorPulverizacaoPonteH.Parametros.CapacidadeDoTanque.HasValue ||
            !ModeloAplicacaoControladorPulverizacaoPonteH.Indicadores.CapacidadeTanqueAtual.HasValue) return;

        // The percentage is rounded to a whole number: a level of 250 in a capacity of 1000 gives
        // 250 / 1000 * 100 = 25.
        ProgressBarValue = Math.Round(ModeloAplicacaoControladorPulverizacaoPonteH.Indicadores
                                          .CapacidadeTanqueAtual.Value /
                                      ModeloAplicacaoControladorPulverizacaoPonteH.Parametros
                                          .CapacidadeDoTanque.Value * 100);
        // Recorded after the bar, so the change handler can skip level changes smaller than 0.01.
        nivelAtualDoTanque =
            ModeloAplicacaoControladorPulverizacaoPonteH.Indicadores.CapacidadeTanqueAtual.Value;
    }

    protected override Task OnRunFinishing()
    {
        // Removes the handler added in OnRunStarting, so the controller no longer calls into this
        // model after the screen finishes.
        ModeloAplicacaoControladorPulverizacaoPonteH.PropertyChanged -= OnIndicadoresPropertyMudou;
        LitrosRestantesCalculo = null;

        return Task.CompletedTask;
    }

    protected override Task OnRunStarting(Void input)
    {
        // Nullable subtraction gives null if either value is unknown. For example, a capacity of
        // 1000 and a level of 250 give 750.
        LitrosRestantesCalculo = ModeloAplicacaoControladorPulverizacaoPonteH.Parametros
                                     .CapacidadeDoTanque -
                                 ModeloAplicacaoControladorPulverizacaoPonteH.Indicadores
                                     .CapacidadeTanqueAtual;
        // Subscribes on each start; OnRunFinishing removes this handler on each finish.
        ModeloAplicacaoControladorPulverizacaoPonteH.PropertyChanged += OnIndicadoresPropertyMudou;
        UpdateProgressBarValue();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Adds Abastecer litres to the current level, at most up to the capacity, and shows the litres
    /// still missing. With an unknown capacity nothing changes.
    /// </summary>
    private Task TaskAbastecer()
    {
        if (ModeloAplicacaoControladorPulverizacaoPonteH.Parametros.CapacidadeDoTanque
            .HasValue)
        {
            var capacidadeDoTanque = ModeloAplicacaoControladorPulverizacaoPonteH.Parametros.CapacidadeDoTanque.Value;
            var indicadores = ModeloAplicacaoControladorPulverizacaoPonteH.Indicadores;
            // An unknown level counts as 0. For example, capacity 1000, level 900 and Abastecer
            // 150 give Math.Min(1000, 1050) = 1000, so the level is set to the capacity.
            indicadores.CapacidadeTanqueAtual = Math.Min(capacidadeDoTanque,
                indicadores.CapacidadeTanqueAtual.GetValueOrDefault() + Abastecer);
            // In that example, 1000 - 1000 = 0 litres are missing. This method does not call
            // UpdateProgressBarValue.
            LitrosRestantesCalculo = capacidadeDoTanque - indicadores.CapacidadeTanqueAtual;
        }

        return Task.CompletedTask;
    }

    private void OnIndicadoresPropertyMudou(object sender, PropertyChangedEventArgs e)
    {
        // nameof yields just Indicadores, so only notifications for that property name pass and
        // all others are ignored.
        if (e.PropertyName != nameof(ModeloAplicacaoControladorPulverizacaoPonteH
                .Indicadores)) return;
        if (!ModeloAplicacaoControladorPulverizacaoPonteH.Indicadores.CapacidadeTanqueAtual
                .HasValue) return;
        // For example, a recorded level of 400 and a new level of 400.005 differ by 0.005, which
        // is under 0.01, so the bar is left as is.
        if (Math.Abs(nivelAtualDoTanque -
                     ModeloAplicacaoControladorPulverizacaoPonteH.Indicadores
                         .CapacidadeTanqueAtual.Value) < 0.01f) return;

        UpdateProgressBarValue();
    }

    private async void Voltar()
    {
        await navigationController.PopAsync(this).WithSync();
    }
}
