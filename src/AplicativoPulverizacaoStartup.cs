/*
 * Starts the spraying application by pushing its initial sprayer screen onto the navigation stack.
 * The navigation controller and the start-screen presenter both come in through the constructor
 * and are kept in read-only fields. Iniciar combines them in a single push.
 */
using System.Threading;
using System.Threading.Tasks;

using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Aplicacao.Pulverizacao.ModeloApresentacao.Sprayer;

public class AplicativoPulverizacaoStartup : AplicativoPulverizacao
{
    private readonly NavigationController navigationController;
    private readonly PresenterBase<ModeloApresentacaoTelaInicialSprayer, Void, Void> apresentacaoTelaInicialSprayer;

    public AplicativoPulverizacaoStartup(NavigationController navigationController, PresenterBase<ModeloApresentacaoTelaInicialSprayer, Void, Void> apresentacaoTelaInicialSprayer)
    {
        this.navigationController = navigationController;
        this.apresentacaoTelaInicialSprayer = apresentacaoTelaInicialSprayer;
    }

    /// <summary>
    /// Returns the push task itself rather than awaiting it, so the caller sees when navigation
    /// completes or fails.
    /// </summary>
    public Task Iniciar(CancellationToken cancellationToken)
    {
        return navigationController.PushAsync<ModeloApresentacaoTelaInicialSprayer>(apresentacaoTelaInicialSprayer);
    }
}
