// Stand-in for the platform's message bus: each message is answered by the handler that the
// machine's data services stand-in registered for its type.
namespace Solribex.Framework.Aplicacao.Messaging
{
    /// <summary>A message whose answer is a <typeparamref name="TResposta"/>.</summary>
    public abstract class Mensagem<TResposta>
    {
    }

    /// <summary>A value or its absence, always with the notice that explains it.</summary>
    public class Result<T, TAviso>
    {
        private readonly T valor;
        private readonly TAviso aviso;

        public Result(T valor, TAviso aviso)
        {
            this.valor = valor;
            this.aviso = aviso;
        }

        /// <summary>Hands out the value and the notice; true when there is a value.</summary>
        public bool TryGetValue(out T valor, out TAviso aviso)
        {
            valor = this.valor;
            aviso = this.aviso;
            return valor != null;
        }
    }

    public class Bus
    {
        private readonly Dictionary<Type, Func<object, object>> tratadores = new();

        public void Registrar<TMensagem, TResposta>(Func<TMensagem, TResposta> tratador)
            where TMensagem : Mensagem<TResposta>
        {
            tratadores[typeof(TMensagem)] = mensagem => tratador((TMensagem)mensagem);
        }

        public Task<TResposta> Send<TResposta>(Mensagem<TResposta> mensagem)
        {
            if (!tratadores.TryGetValue(mensagem.GetType(), out var tratador))
            {
                throw new InvalidOperationException($"Nenhum tratador para {mensagem.GetType().Name}");
            }

            return Task.FromResult((TResposta)tratador(mensagem));
        }
    }
}
