/*
 * Outcome of a BLE operation, made of a success flag and an optional error; the generic form adds
 * a result value.
 */
namespace Sydenor.Backend.Device.Ble
{
    public class  BleResponse
    {
         public bool IsSuccess { get; set; }
         
         public BleHwInterfaceError Error { get; set; }

         public override string ToString()
         {
             return (IsSuccess ? "Success" : "Fail") + (Error == null ? "" : $", {Error}");
         }
    } 
    
     public class  BleResponse<T>: BleResponse
     {
         public T Data { get; set; }

         public override string ToString()
         {
             // For example, IsSuccess true, no error and Data 5 print "Success, 5".
             return $"{base.ToString()}, {Data}";
         }
     }
}
