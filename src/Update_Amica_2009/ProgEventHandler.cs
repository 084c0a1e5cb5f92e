/*
 * Signature for events that deliver a ProgEventArgs result.
 */
namespace MelneRel
{
    public delegate void ProgEventHandler(object sender, ProgEventArgs e);
}
