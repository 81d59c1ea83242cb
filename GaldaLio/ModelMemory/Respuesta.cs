/*
 * Base of the three reply types, holding one integer Response code.
 */
namespace GaldaLio.ModelMemory
{
    public class Respuesta
    {
        public int Response { get; set; }
    }
}
