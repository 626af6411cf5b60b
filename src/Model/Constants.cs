namespace EBOX.Model
{
}
