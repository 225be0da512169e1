/*
 * Screen model offering two controller types. Both choice commands follow the same path: read the
 * device session from the bus, get the sprayer application device record through its repository,
 * set its ConfiguracaoPadrao to the chosen value and store it, then pop this screen. The stored
 * value is what the sprayer selector later compares with its transistor constant.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSprayer.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.SelecaoTipoSprayer.TelaInicialSprayer.TipoAplicativoSprayer;

/// <summary>
/// Controller-type choice that the home screen opens when none is set. A choice stores the sprayer
/// application device's ConfiguracaoPadrao through its repository and goes back.
/// </summary>
public class ModeloApresentacaoConfiguracaoAplicativoSprayer : PresentationModelBase<Void, Void>
{
    /// <summary>
    /// ConfiguracaoPadrao.Valor of "Comando 2 vias".
    /// </summary>
    private const int ConfiguracaoDuasVias = 1;

    /// <summary>
    /// ConfiguracaoPadrao.Valor of "Comando 3 vias".
    /// </summary>
    private const int ConfiguracaoTresVias = 2;

    /// <summary>
    /// The bus carries both the session query and the repository's get and change requests.
    /// </summary>
    private readonly Bus bus;
    private readonly NavigationController navigationController;
    private ICommand comandoVoltar;
    private ICommand comandoDuasVias;
    private ICommand comandoTresVias;

    public ModeloApresentacaoConfiguracaoAplicativoSprayer(Bus bus, NavigationController navigationController)
    {
        this.bus = bus;
        this.navigationController = navigationController;

        // Voltar is async void and binds as an Action, while the two choices return Task and bind
        // to the Func<Task> overload. A choice command therefore ignores further presses until its
        // save and pop have finished.
        ComandoVoltar = new SynchronizedCommand(Voltar);
        ComandoDuasVias = new SynchronizedCommand(FuncaoDuasVias);
        ComandoTresVias = new SynchronizedCommand(FuncaoTresVias);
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

    /// <summary>
    /// Chooses "Comando 2 vias".
    /// </summary>
    public ICommand ComandoDuasVias
    {
        get => comandoDuasVias;
        set
        {
            if (Equals(comandoDuasVias, value))
                return;

            comandoDuasVias = value;
            OnPropertyChanged(nameof(ComandoDuasVias));
        }
    }

    /// <summary>
    /// Chooses "Comando 3 vias".
    /// </summary>
    public ICommand ComandoTresVias
    {
        get => comandoTresVias;
        set
        {
            if (Equals(comandoTresVias, value))
                return;

            comandoTresVias = value;
            OnPropertyChanged(nameof(ComandoTresVias));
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

    /// <summary>
    /// Example: ComandoDuasVias stores value 1, which the sprayer selector reads as the transistor
    /// valves; ComandoTresVias stores 2, which it treats as the H-bridge.
    /// </summary>
    private Task FuncaoDuasVias() => SalvarConfiguracao(ConfiguracaoDuasVias);

    private Task FuncaoTresVias() => SalvarConfiguracao(ConfiguracaoTresVias);

    /// <summary>
    /// Without a session or a device record nothing is stored, and the screen goes back all the
    /// same.
    /// </summary>
    private async Task SalvarConfiguracao(int valor)
    {
        // The session supplies the device identity; any warning other than success skips storing.
        var sessaoDoDispositivoResult = await bus.Send(new ObterSessaoDoDispositivo()).WithSync();
        if (sessaoDoDispositivoResult.TryGetValue(out var sessaoDoDispositivo, out AvisosSessaoDoDispositivo avisos) &&
            avisos == AvisosSessaoDoDispositivo.SucessoAoObterSessaoDoDispositivo)
        {
            var identidadeDispositivo = sessaoDoDispositivo.Identidade.IdentidadeDispositivo;
            // Same call as in the sprayer selector, with the device identity passed for both
            // identity arguments.
            var result = await RepositorioDispositivoAplicativoSprayer.ObterOuInicializar(
                bus, identidadeDispositivo, identidadeDispositivo).WithSync();
            if (result.TryGetValue(out var dispositivoAplicativo, out var avisosDispositivo) &&
                avisosDispositivo == AvisosDispositivoAplicativo.SucessoAoObterDispositivoAplicativo)
            {
                // Only ConfiguracaoPadrao changes on the record that was read. Alterar's result is
                // not inspected, so the pop below follows whatever it returns.
                dispositivoAplicativo.ConfiguracaoPadrao = new ConfiguracaoPadrao(valor);
                await RepositorioDispositivoAplicativoSprayer.Alterar(bus, identidadeDispositivo, dispositivoAplicativo).WithSync();
            }
        }

        // Popping completes the task of the push that opened this screen.
        await navigationController.PopAsync(this).WithSync();
    }
}
