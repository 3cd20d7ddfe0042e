// Namespaces the program's files import with nothing in them used yet.
namespace Business.Enum { }
namespace Business.Abstract { }
namespace Business.DapperRepository.Core { }
namespace KioskWinAppV2.Repository { }
namespace KioskWinAppV2.Models.Db { }
namespace KioskWinAppV2.Models.ApiDto { }
namespace KioskWinAppV2.Controllers { }
namespace KioskWinAppV2.Modals { }
namespace KioskWinAppV2.Services.DeviceConnectionService.Abstract { }
namespace KioskWinAppV2.Services.DeviceService.Concretes { }
namespace KioskWinAppV2.Services.Notification.Abstract { }
